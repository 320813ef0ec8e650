/*
 * Hands an image element's loading to its _imageAsset helper: a Sprite is loaded by Addressables
 * key or by localization table and key, UpdateImage receives the result, and OnDetach releases it
 * through the same helper.
 */
using UnityEngine;

namespace FigmaToUnityUiToolKit.Internal
{
    public abstract partial class ImageElementNodeBase
    {
        /// <summary>
        /// Addressablesのキーから画像を読み込む
        /// </summary>
        protected void OnAttachedAddressables(string key)
        {
            _imageAsset.OnAttachedAddressables<Sprite>(key, UpdateImage);
        }

        /// <summary>
        /// ローカライズテーブルとキーから画像を読み込む
        /// </summary>
        protected void OnAttachedLocalization(string table, string key)
        {
            _imageAsset.OnAttachedLocalization<Sprite>(table, key, UpdateImage);
        }

        /// <summary>
        /// 読み込みを解放する
        /// </summary>
        protected void OnDetach()
        {
            _imageAsset.OnDetach();
        }
    }
}
