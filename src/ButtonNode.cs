/*
 * ButtonNode is a button element that can be declared in UXML under the ButtonNode tag. It
 * re-exposes four pieces of base-class Figma state as UXML attributes. When its bound data object
 * raises a property change, it runs the base handling and then pushes the sender's values into the
 * button through DataPropertyUpdater.
 */
using System.ComponentModel;
using FigmaToUnityUiToolKit.Internal;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit
{
    /// <summary>
    /// スペックが決まったボタンノード
    /// </summary>
    [UxmlElement("ButtonNode")]
    public partial class ButtonNode :ButtonNodeBase, ITextSettable, ITextLocalizable, IFontLocalizable, IViewUpdatable
    {
        #region Field
        /// <summary>
        /// FigmaのIdを指定する
        /// </summary>
        [UxmlAttribute("figma-id")] public new string FigmaID
        {
            // The property is re-declared with new only to attach the figma-id UXML attribute;
            // reads and writes go straight to the base storage, so values set from UXML and from
            // code are the same value.
            get => base.FigmaID;
            set => base.FigmaID = value;
        }
        /// <summary>
        /// Figmaの<see cref="ComponentStyle"/>を指定する
        /// </summary>
        [UxmlAttribute("figma-component")] public new string FigmaComponent
        {
            get => base.FigmaComponent;
            set => base.FigmaComponent = value;
        }
        /// <summary>
        /// カスタムプロパティを指定する
        /// </summary>
        [UxmlAttribute("figma-custom-property")] public new string CustomProperty
        {
            get => base.CustomProperty;
            set => base.CustomProperty = value;
        }
        /// <summary>
        /// データコネクタの名称を入れる　データハブと名称一致させるケース
        /// </summary>
        [UxmlAttribute("data-connector")]
        public new string DataConnectorName
        {
            // The value written through the data-connector attribute is kept in the base class,
            // which is where a connector name is matched against the data hub.
            get => base.DataConnectorName;
            set => base.DataConnectorName = value;
        }
        #endregion
        #region unity event

        
        /// <summary>
        /// The base handler runs first, and then DataPropertyUpdater receives this element together
        /// with the sender, which is the data object whose property changed.
        /// </summary>
        protected override void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnDataPropertyChanged(sender, e);
            DataPropertyUpdater.UpdateProperties(this, sender);
        }

        #endregion
    }
}
