/*
 * A visual element base that shows an image as its inline background; the sprite overload is
 * private, and subclasses use the texture overload.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    public abstract class VisualElementNodeBase : VisualElement
    {
        private ImageAsset _imageAsset { get; set; }
        
        protected VisualElementNodeBase()
        {
        }

        private void UpdateImage(Sprite sprite)
        {
            style.backgroundImage = new StyleBackground(sprite);
        }

        protected void UpdateImage(Texture2D texture2D)
        {
            style.backgroundImage = texture2D;
        }
    }
}
