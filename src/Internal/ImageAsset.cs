/*
 * Routes Addressables and localized image loads to a handler chosen by asset type, so one
 * ImageAsset can hold a Texture2D load and a Sprite load side by side. A caller attaches by key,
 * or by table and key, and the matching TypedAssetHandler adds the callback to its event and
 * starts an asynchronous load. OnDetach goes through every handler, releasing any load handle that
 * is still valid and dropping the listeners. The constructor fixes which types are accepted, and
 * any other type is refused with a logged error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace FigmaToUnityUiToolKit.Internal
{
    public partial class ImageAsset
    {
        /// <summary>
        /// Each key is an asset type whose value is a TypedAssetHandler of that same type, which
        /// GetHandler depends on when it casts.
        /// </summary>
        private readonly Dictionary<Type, IAssetHandler> _assetHandlers;

        internal void OnAttachedAddressables<T>(string key, UnityAction<T> act) where T : UnityEngine.Object
        {
            var handler = GetHandler<T>();
            // For a type that is not registered, such as Material, the error is logged and act is
            // never called; nothing is thrown.
            if (handler == null)
            {
                Debug.LogError($"No handler found for asset type [{typeof(T)}]. Did you forget to add it in ImageAsset constructor?");
                return;
            }

            handler.OnAttachedAddressables(key, act);
        }

        internal void OnDetach()
        {
            // Handlers that were never attached are detached too, which does no harm because their
            // OnDetach checks each handle with IsValid first.
            foreach (var handler in _assetHandlers.Values)
            {
                handler.OnDetach();
            }
        }

        internal void OnAttachedLocalization<T>(string table, string key, UnityAction<T> act) where T : UnityEngine.Object
        {
            var handler = GetHandler<T>();
            if (handler == null)
            {
                Debug.LogError($"No handler found for asset type [{typeof(T)}]. Did you forget to add it in ImageAsset constructor?");
                return;
            }

            handler.OnAttachedLocalization(table, key, act);
        }

        public ImageAsset()
        {
            // Only Texture2D and Sprite are registered, so any other asset type needs an entry
            // here or both attach methods reject it.
            _assetHandlers = new Dictionary<Type, IAssetHandler>
            {
                {
                    typeof(Texture2D), new TypedAssetHandler<Texture2D>()
                },
                {
                    typeof(Sprite), new TypedAssetHandler<Sprite>()
                },
            };
        }

        private TypedAssetHandler<T> GetHandler<T>()
            where T : UnityEngine.Object
        {
            if (!_assetHandlers.TryGetValue(typeof(T), out var genericHandler))
            {
                return null;
            }

            // With T = Sprite, the lookup finds TypedAssetHandler<Sprite> and the cast succeeds;
            // if a key and its handler type disagreed, the as cast would give null rather than
            // throw.
            return genericHandler as TypedAssetHandler<T>;
        }

        private interface IAssetHandler
        {
            void OnDetach();
        }

        private partial class TypedAssetHandler<T> : IAssetHandler
        where T : UnityEngine.Object
        {
            /// <summary>
            /// The direct key load and the localized load each keep their own handle, so detaching
            /// or reloading one leaves the other alone.
            /// </summary>
            private AsyncOperationHandle<T> _assetLoadHandle;
            private AsyncOperationHandle<T> _localizedAssetLoadHandle;
            private LocalizedAsset<T> _localizedAsset;
            /// <summary>
            /// The event is created lazily on the first attach by either path, and both paths add
            /// their listeners to it.
            /// </summary>
            private UnityEvent<T> _updateEvent;

            public void OnDetach()
            {
                if (_assetLoadHandle.IsValid())
                {
                    _assetLoadHandle.Completed -= OnAssetLoaded;
                    Addressables.Release(_assetLoadHandle);
                }

                if (_localizedAssetLoadHandle.IsValid())
                {
                    _localizedAssetLoadHandle.Completed -= OnLocalizedAssetLoaded;
                    Addressables.Release(_localizedAssetLoadHandle);
                }

                // Clearing the field removes all listeners at once, and a later attach builds a
                // new event.
                _updateEvent = null;
            }

            public void OnAttachedLocalization(string table, string key, UnityAction<T> act)
            {
                if (string.IsNullOrEmpty(key))
                {
                    return;
                }

                // The reference is kept so UpdateFromLocalized can load it, and a later call
                // replaces the earlier table and key.
                _localizedAsset = new LocalizedAsset<T>()
                {
                    TableReference = table,
                    TableEntryReference = key
                };

                if (_updateEvent == null)
                {
                    _updateEvent = new UnityEvent<T>();
                }

                _updateEvent.AddListener(act);
                UpdateFromLocalized();
            }

            private void UpdateFromLocalized()
            {
                // An earlier localized load is unsubscribed and released first, so reloading
                // neither holds the previous handle nor runs its callback.
                if (_localizedAssetLoadHandle.IsValid())
                {
                    _localizedAssetLoadHandle.Completed -= OnLocalizedAssetLoaded;
                    Addressables.Release(_localizedAssetLoadHandle);
                }

                if (_localizedAsset != null && !_localizedAsset.IsEmpty)
                {
                    _localizedAssetLoadHandle = _localizedAsset.LoadAssetAsync();
                    // A load that finishes at once is handled right here; otherwise the handler
                    // waits for Completed.
                    if (_localizedAssetLoadHandle.IsDone)
                    {
                        OnLocalizedAssetLoaded(_localizedAssetLoadHandle);
                    }
                    else
                    {
                        _localizedAssetLoadHandle.Completed += OnLocalizedAssetLoaded;
                    }
                }
            }

            /// <summary>
            /// load raw asset
            /// </summary>
            /// <param name="key"></param>
            /// <param name="act"></param>
            public void OnAttachedAddressables(string key, UnityAction<T> act)
            {
                if (string.IsNullOrEmpty(key))
                {
                    return;
                }

                // The listener is added before the load, since a load that is already finished
                // calls its Completed handler at once.
                if (_updateEvent == null)
                {
                    _updateEvent = new UnityEvent<T>();
                }

                _updateEvent.AddListener(act);

                // The handle is stored in the field so that OnDetach can unsubscribe from it and
                // release it.
                _assetLoadHandle = Addressables.LoadAssetAsync<T>(key);
                _assetLoadHandle.Completed += OnAssetLoaded;
            }
        }
    }
}
