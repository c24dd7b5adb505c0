using System.Collections;
using System.Collections.Generic;
using Google.Play.Common.Internal;
using UnityEngine;

namespace Google.Play.AssetDelivery.Internal
{
    internal class PlayAssetBundleRequestImpl : PlayAssetBundleRequest
    {
        private PlayerAssetPackManager PlayerAssetPackManager { get; }

        /// <summary>
        /// Creating the request starts its load on the coroutine runner.
        /// </summary>
        public PlayAssetBundleRequestImpl(PlayerAssetPackManager playerAssetPackManager, MonoBehaviour coroutineRunner)
        {
            PlayerAssetPackManager = playerAssetPackManager;
            coroutineRunner.StartCoroutine(LoadAssetCoroutine());
        }

        private IEnumerator LoadAssetCoroutine()
        {
            var operation = PlayerAssetPackManager.RequestAssetPack();
            // The load-completed event fires whether or not the request succeeded, with its error
            // and bundle.
            operation.Completed += op =>
            {
                Error = op.IsError ? op.Error : AssetDeliveryErrorCode.NoError;
                AssetBundle = op.Result;
                RaiseEventLoadCompleted();
            };
            yield return operation;
        }
    }
}
