// Stand-in for Unity's Addressables package (UnityEngine.AddressableAssets and its
// ResourceManagement): not the package. Its catalogue is held in memory, filled by the caller, and
// every load is finished when it returns.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>A finished load; valid until released. A Completed handler runs at once.</summary>
    public struct AsyncOperationHandle<TObject>
    {
        private readonly Operation _operation;

        internal AsyncOperationHandle(TObject result) => _operation = new Operation { Result = result };

        public bool IsValid() => _operation is { Released: false };

        public bool IsDone => _operation != null;

        public TObject Result => _operation.Result;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => value(this);
            remove { }
        }

        internal void Release() => _operation.Released = true;

        private sealed class Operation
        {
            public TObject Result;
            public bool Released;
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<string, Object> Catalogue = new();

        public static void AddAsset(string key, Object asset) => Catalogue[key] = asset;

        /// <summary>A key the catalogue lacks gives a failed load: an error and no asset.</summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(string key)
        {
            if (!Catalogue.TryGetValue(key, out var asset)) Debug.LogError($"Addressables: no asset at the address '{key}'.");
            return new(asset is TObject result ? result : default);
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) => handle.Release();
    }
}
