using Google.Play.Core.AssetPacks;
using UnityEngine;

namespace Google.Play.AssetDelivery.Internal
{
    /// <summary>
    /// Asks the Play store's asset-pack service for one pack.
    /// </summary>
    internal class PlayerAssetPackManager
    {
        private readonly string assetPackName;

        public PlayerAssetPackManager(string assetPackName)
        {
            this.assetPackName = assetPackName;
        }

        public AssetDeliveryAsyncOperation<AssetBundle> RequestAssetPack()
        {
            var operation = new AssetDeliveryAsyncOperation<AssetBundle>();
            AssetPackService.Fetch(assetPackName, (bundle, errorCode) =>
            {
                if (errorCode == AssetPackService.NoError) operation.SetResult(bundle);
                else operation.SetError(errorCode == AssetPackService.PackUnavailable ? AssetDeliveryErrorCode.BundleUnavailable : AssetDeliveryErrorCode.InternalError);
            });
            return operation;
        }
    }
}
