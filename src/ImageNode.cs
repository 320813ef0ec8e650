/*
 * Registers ImageNodeBase for UXML as ImageNode. Its four properties redeclare base members only
 * to attach UXML attribute names. They store nothing of their own: every read and write goes
 * straight to the base property.
 */
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.Pool;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit
{
    [UxmlElement("ImageNode")]
    public partial class ImageNode : ImageNodeBase
    {
        [UxmlAttribute("figma-id")] public new string FigmaID
        {
            get => base.FigmaID;
            set => base.FigmaID = value;
        }

        /// <summary>
        /// Setting figma-component in UXML ends up in base.FigmaComponent, where base-class code
        /// reads it.
        /// </summary>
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
