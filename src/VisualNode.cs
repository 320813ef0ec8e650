/*
 * Declares VisualNode as a UXML element that exposes the Figma id, custom property, component and
 * data connector name as UXML attributes. Each property is redeclared with new only to attach its
 * attribute name, and it forwards reads and writes to the VisualNodeBase member of the same name.
 */
using Unity.Properties;
using UnityEngine;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit
{
    [UxmlElement("VisualNode")]
    public partial class VisualNode : Internal.VisualNodeBase
    {
        [UxmlAttribute("figma-id")]
        public new string FigmaID
        {
            get => base.FigmaID;
            set => base.FigmaID = value;
        }
        [UxmlAttribute("figma-custom-property")]
        public new string CustomProperty
        {
            get => base.CustomProperty;
            set => base.CustomProperty = value;
        }
        [UxmlAttribute("figma-component")]
        public new string FigmaComponent
        {
            get => base.FigmaComponent;
            set => base.FigmaComponent = value;
        }
        [UxmlAttribute("data-connector")]
        public new string DataConnectorName
        {
            get => base.DataConnectorName;
            set => base.DataConnectorName = value;
        }
    }
}
