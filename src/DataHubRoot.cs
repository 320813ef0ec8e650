/*
 * DataHubRoot attaches a DataHub to every Figma element inside its UIDocument and offers lookups
 * over that document's elements. When enabled, it collects all elements from the root visual
 * element and binds each IFigmaElement to the hub. When disabled, it clears the element cache for
 * that root. SetDataHub only replaces the stored hub, so elements are bound to it the next time
 * the enable step runs.
 */
using System.Collections.Generic;
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit
{
    /// <summary>
    /// UITK用DataHubのRoot固定クラス
    /// </summary>
    public class DataHubRoot : DataHubRootBase
    {
        #region Field
        [SerializeField]
        private  DataHub _dataHub;
        #endregion
        /// <summary>
        /// データコネクタをセットする
        /// </summary>
        /// <param name="element"></param>
        void SetProvider(VisualElement element)
        {
            // Elements that do not implement IFigmaElement are skipped without error.
            if (element is IFigmaElement figmaElement && figmaElement != null)
            {
                // Each element receives the whole hub, not a single connector.
                figmaElement.BindDataConnector(_dataHub);
            }
        }
        /// <summary>
        /// データハブをセットする
        /// </summary>
        public void SetDataHub(DataHub hub,VisualTreeAsset visualTreeAsset = null)
        {
            // In this class, binding happens only in OnEnableProc, so elements that are already
            // bound keep the previous hub until the enable step runs again.
            _dataHub = hub;
            
            if (visualTreeAsset != null)
            {
                // Passing null keeps the document's current tree asset.
                uiDocument.visualTreeAsset = visualTreeAsset;
            }
        }

        #region method

        /// <summary>
        /// すべてのFigmaElementを取得する
        /// </summary>
        /// <returns></returns>
        public List<VisualElement> GetAllElements()
        {
            // The search starts from the UIDocument's root visual element, so only elements inside
            // the current document are returned.
            return FigmaElementCaches.GetAllElements(uiDocument.rootVisualElement);
        }

        /// <summary>
        /// FigmaIDから探索する
        /// </summary>
        /// <param name="figmaId"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetElement<T>(string figmaId) where T : VisualElement
        {
            // The lookup uses the FigmaID key type, so figmaId is matched against each element's
            // figma-id value.
            return FigmaElementCaches.GetElement<T>(uiDocument.rootVisualElement, SearchKeyType.FigmaID, figmaId);
        }
        #endregion
        #region Method

        /// <summary>
        /// GetAllElement, GetElements, CollectAllElements and FindAllElements all return the same
        /// result as GetAllElements.
        /// </summary>
        public List<VisualElement> GetAllElement()
        {
            return FigmaElementCaches.GetAllElements(uiDocument.rootVisualElement);
        }

        /// <summary>
        /// ドキュメントの全要素をデータハブに接続する
        /// </summary>
        protected sealed override void OnEnableProc()
        {
            // The base enable step runs before any element is bound.
            base.OnEnableProc();
            foreach (var element in GetAllElements())
            {
                SetProvider(element);
            }
        }

        protected sealed override  void OnDisableProc()
        {
            base.OnDisableProc();
            // Both the document and its root are checked, because either can be null during
            // teardown, and the cache for that root is cleared only when both exist.
            if (uiDocument != null && uiDocument.rootVisualElement != null)
            {
                FigmaElementCaches.ClearCache(uiDocument.rootVisualElement);
            }
        }

        public List<VisualElement> GetElements()
        {
            return FigmaElementCaches.GetAllElements(uiDocument.rootVisualElement);
        }

        public List<VisualElement> CollectAllElements()
        {
            return FigmaElementCaches.GetAllElements(uiDocument.rootVisualElement);
        }

        public List<VisualElement> FindAllElements()
        {
            return FigmaElementCaches.GetAllElements(uiDocument.rootVisualElement);
        }

        #endregion
    }
}
