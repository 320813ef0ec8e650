/*
 * Declares TextNode as a UXML element that exposes the Figma id, component, custom property and
 * data connector name as UXML attributes, each forwarding to the same member on TextNodeBase. When
 * bound data changes, it lets the base class react first and then passes itself and the sender to
 * DataPropertyUpdater.UpdateProperties.
 */
using Unity.Properties;
using UnityEngine;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit
{
    [UxmlElement("TextNode")]
    public partial class TextNode : Internal.TextNodeBase, Internal.ITextSettable, Internal.ITextLocalizable, Internal.IFontLocalizable, Internal.IViewUpdatable
    {
        /// <summary>
        /// Redeclared with new only to attach the UXML attribute name; reads and writes go to the
        /// base property, so values set from UXML are stored in the base state.
        /// </summary>
        [UxmlAttribute("figma-id")]
        public new string FigmaID
        {
            get => base.FigmaID;
            set => base.FigmaID = value;
        }

        [UxmlAttribute("figma-component")]
        public new string FigmaComponent
        {
            get => base.FigmaComponent;
            set => base.FigmaComponent = value;
        }

        [UxmlAttribute("figma-custom-property")]
        public new string CustomProperty
        {
            get => base.CustomProperty;
            set => base.CustomProperty = value;
        }

        [UxmlAttribute("data-connector")]
        public new string DataConnectorName
        {
            get => base.DataConnectorName;
            set => base.DataConnectorName = value;
        }

        /// <summary>
        /// Runs when a bound data source raises PropertyChanged; the sender is handed on unchanged
        /// to the updater.
        /// </summary>
        protected override void OnDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base handler runs before the updater, so any work it does on the change is
            // finished first.
            base.OnDataPropertyChanged(sender, e);
            Internal.DataPropertyUpdater.UpdateProperties(this, sender);
        }
    }
}
