/*
 * Publishes SectionNodeBase to UXML as SectionNode, mapping the attributes figma-id,
 * figma-component, figma-custom-property and data-connector onto hidden base properties. Each
 * wrapper forwards get and set to base without extra logic, so the stored values live in
 * SectionNodeBase.
 */
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.Pool;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit
{
    [UxmlElement("SectionNode")]
    public partial class SectionNode : SectionNodeBase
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

        /// <summary>
        /// The UXML name figma-custom-property differs from the property name CustomProperty; files
        /// must use the former.
        /// </summary>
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
