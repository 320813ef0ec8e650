/*
 * FrameNode is a frame element that can be declared in UXML under the FrameNode tag. Its four
 * properties pass straight through to FrameNodeBase storage, and each one is re-declared only to
 * give it a UXML attribute name.
 */
using FigmaToUnityUiToolKit.Internal;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit
{
    
    [UxmlElement("FrameNode")]
    public partial class FrameNode : FrameNodeBase
    {
        #region Property
        /// <summary>
        /// FigmaのIdを指定する
        /// </summary>
        [UxmlAttribute("figma-id")] public new string FigmaID
        {
            // Reads and writes go to the base storage, so the figma-id attribute and code see one
            // shared value.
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
            // The data-connector attribute sets the name that the base class uses to match this
            // frame to a connector in the data hub.
            get => base.DataConnectorName;
            set => base.DataConnectorName = value;
        }
        #endregion
    }
}
