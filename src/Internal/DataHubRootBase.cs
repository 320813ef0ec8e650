/*
 * Gives subclasses enable and disable hooks on a UIDocument-bound MonoBehaviour: OnEnable caches
 * the UIDocument before calling OnEnableProc, so overrides can already use uiDocument.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal {
    [RequireComponent(typeof(UIDocument))]
    public abstract class DataHubRootBase : MonoBehaviour {
        protected DataHubRootBase() {
        }

        protected virtual void OnEnableProc() {
        }

        protected virtual void OnDisableProc() {
        }

        private void OnEnable() {
            _uiDocumentInner = GetComponent<UIDocument>();
            OnEnableProc();
        }

        private void OnDisable() {
            OnDisableProc();
        }

        private UIDocument _uiDocumentInner;

        protected UIDocument uiDocument {
            get {
                // Before the first OnEnable the cache is empty, so each access looks the component
                // up directly.
                if (_uiDocumentInner == null) {
                    return GetComponent<UIDocument>();
                }

                return _uiDocumentInner;
            }
        }
    }
}  
