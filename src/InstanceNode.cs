/*
 * Lets UXML instantiate an InstanceNodeBase under the tag InstanceNode and fill four string
 * properties from named attributes. Each property uses new to hide the base member and passes get
 * and set through unchanged, so base-class code and UXML share one stored value per property.
 */
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.Pool;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit
{
    [UxmlElement("InstanceNode")]
    public partial class InstanceNode : InstanceNodeBase
    {
        [UxmlAttribute("figma-id")] public new string FigmaID
        {
            get => base.FigmaID;
            set => base.FigmaID = value;
        }

        [UxmlAttribute("figma-component")] public new string FigmaComponent
        {
            get => base.FigmaComponent;
            set => base.FigmaComponent = value;
        }

        [UxmlAttribute("figma-custom-property")] public new string CustomProperty
        {
            get => base.CustomProperty;
            set => base.CustomProperty = value;
        }

        /// <summary>
        /// The data-connector attribute maps here and writes DataConnectorName on the base class.
        /// </summary>
        [UxmlAttribute("data-connector")] public new string DataConnectorName
        {
            get => base.DataConnectorName;
            set => base.DataConnectorName = value;
        }
    }
}
