using System.Collections;
using System.Collections.Generic;
using Google.Play.Common.Internal;
using UnityEngine;

namespace Google.Play.AssetDelivery.Internal
{
    internal class PlayAssetBundleRequestImpl : PlayAssetBundleRequest
    {
        private IEnumerator LoadAssetCoroutine()
        {
            var operation = PlayerAssetPackManager.RequestAssetPack();
            // The handler ignores the finished operation, so the load-completed event fires
            // whether or not the request succeeded.
            operation.Completed += _ => RaiseEventLoadCompleted();
            yield return operation;
        }
    }
}
