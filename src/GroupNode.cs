/*
 * Exposes a GroupNodeBase element to UXML under the tag name GroupNode, so UXML files can create
 * it and set four strings through attributes. Each property hides its base member with new and
 * forwards both get and set to it, so the value is stored in the base class.
 */
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.Pool;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit
{
    [UxmlElement("GroupNode")]
    public partial class GroupNode : GroupNodeBase
    {
        /// <summary>
        /// UXML must use the attribute name figma-id; reading through this property or the base one
        /// returns the same value.
        /// </summary>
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

        [UxmlAttribute("data-connector")] public new string DataConnectorName
        {
            get => base.DataConnectorName;
            set => base.DataConnectorName = value;
        }
    }
}
