/*
 * Both completion handlers do the same thing: they pass a finished load's Result to the stored
 * update callback, and do nothing while no callback is set.
 */
using UnityEngine.ResourceManagement.AsyncOperations;

namespace FigmaToUnityUiToolKit.Internal
{
    public partial class ImageAsset
    {
        private partial class TypedAssetHandler<T>
        {
            private void OnAssetLoaded(AsyncOperationHandle<T> handle)
            {
                _updateEvent?.Invoke(handle.Result);
            }

            private void OnLocalizedAssetLoaded(AsyncOperationHandle<T> handle)
            {
                _updateEvent?.Invoke(handle.Result);
            }
        }
    }
}
