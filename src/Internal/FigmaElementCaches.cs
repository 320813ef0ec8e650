using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// Per-root lookup cache keyed by (SearchKeyType, value); entries are validated against panel
    /// attachment on read, so detached elements are dropped lazily rather than on detach.
    /// </summary>
    internal static class FigmaElementCaches
    {
        //Cache: Parent->(key->element)
        //key: (keyType, keyValue)
        private static Dictionary<VisualElement, Dictionary<(SearchKeyType, string), VisualElement>> Caches { get; set; }

        // Dedicated clear for element caches: drops all root-level dictionaries and verbose logs
        internal static void ClearAllCaches()
        {
            // Lazily creates the container so clearing works before any lookup has run.
            if (Caches == null)
            {
                Caches = new Dictionary<VisualElement, Dictionary<(SearchKeyType, string), VisualElement>>();
            }

            Caches.Clear();
            Debug.Log("FigmaToUnityUiToolKit|FigmaElementCaches|All element caches cleared.");
        }

        public static List<VisualElement> GetAllElements(VisualElement root)
        {
            if (root == null)
            {
                Debug.LogError("FigmaToUnityUiToolKit|FigmaElementCaches.GetAllElements|Root element is null.");
                return new List<VisualElement>();
            }

            // Query with no type or name matches every descendant, and the root itself too, in
            // tree order.
            return root.Query().ToList();
        }

        public static T GetElement<T>(VisualElement root, SearchKeyType keyType, string keyValue) where T : VisualElement
        {
            VisualElement element = null;

            if (root == null)
            {
                Debug.LogError("FigmaToUnityUiToolKit|FigmaElementCaches.GetElement|Root element is null.");
                return null;
            }

            // Ensure top-level cache container exists
            if (Caches == null)
            {
                Caches = new Dictionary<VisualElement, Dictionary<(SearchKeyType, string), VisualElement>>();
            }

            // Empty or null keys are rejected before anything is cached, so "" is never stored as
            // a key.
            if (string.IsNullOrEmpty(keyValue))
            {
                Debug.LogError($"FigmaToUnityUiToolKit|No FigmaElement keyValue found type={keyType}");
                return null;
            }

            // Try direct lookup with composite key (root, keyType, keyValue)
            var rootKey = (keyType, keyValue);
            // The first lookup under a root creates its inner dictionary, so that root stays as a
            // key until ClearCache or a clear-all removes it.
            if (!Caches.TryGetValue(root, out var rootCache))
            {
                rootCache = new Dictionary<(SearchKeyType, string), VisualElement>();
                Caches[root] = rootCache;
            }

            if (rootCache.TryGetValue(rootKey, out var cachedElement))
            {
                // An element with no panel has been detached from its tree; returning it would
                // hand back a dead reference, so it is evicted and searched again. The key does
                // not include T, so an element of another type than T is evicted and T searched.
                if (cachedElement is T typedElement && cachedElement.panel != null)
                {
                    return typedElement;
                }

                // stale cache -> remove
                rootCache.Remove(rootKey);
            }

            // If not found -> search by keyType and also cache on success
            switch (keyType)
            {
                case SearchKeyType.FigmaID:
                {
                    // First() returns null when nothing matches; elements not implementing
                    // IFigmaElement compare as null and never match a non-empty key.
                    element = root.Query<T>()
                            .Where(e => (e as IFigmaElement)?.FigmaID == keyValue)
                            .First()
                        ;
                    break;
                }
                case SearchKeyType.FigmaComponent:
                {
                    element = root.Query<T>()
                            .Where(e => (e as IFigmaElement)?.FigmaComponent == keyValue)
                            .First()
                        ;
                    break;
                }
                default:
                {
                    Debug.LogError($"FigmaToUnityUiToolKit.FigmaElementCaches.GetElement|Unsupported keyType: {keyType}");
                    return null;
                }
            }

            // Misses are not cached, so a later call searches again and can find elements added
            // since.
            if (element != null)
            {
                rootCache[rootKey] = element;
            }
            else
            {
                Debug.LogWarning($"FigmaToUnityUiToolKit|No FigmaElement matched keyType={keyType} key={keyValue} under root='{root.name}'");
            }

            return element as T;
        }

        /// <summary>
        /// Removes any cached element lookups associated with the provided root.
        /// Safe to call even if the root was never cached.
        /// </summary>
        /// <param name="root">The visual element whose descendants were previously cached.</param>
        public static void ClearCache(VisualElement root)
        {
            // Ensure container exists
            if (Caches == null)
            {
                Caches = new Dictionary<VisualElement, Dictionary<(SearchKeyType, string), VisualElement>>();
            }

            // Remove everything for this root (all keyTypes, all names)
            bool removed = root != null && Caches.Remove(root);
            // A null root is treated as nothing to remove rather than being passed to Remove,
            // which would throw on a null key.
            if (removed)
            {
                Debug.Log("FigmaToUnityUiToolKit|FigmaElementCaches|Cache cleared for root: " + root.name + ".");
            }
        }

        /// <summary>
        /// Does the same as ClearAllCaches; only the log text differs.
        /// </summary>
        public static void ClearAllCache()
        {
            if (Caches == null)
            {
                Caches = new Dictionary<VisualElement, Dictionary<(SearchKeyType, string), VisualElement>>();
            }

            Caches.Clear();
            Debug.Log("FigmaToUnityUiToolKit|FigmaElementCaches|All caches cleared.");
        }
    }
}
