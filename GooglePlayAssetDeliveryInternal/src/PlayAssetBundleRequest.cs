using System;
using UnityEngine;

namespace Google.Play.AssetDelivery
{
    /// <summary>
    /// A request for an asset bundle delivered in an asset pack. Yield on it, or wait for Completed;
    /// then Error is NoError and AssetBundle holds the bundle, or Error tells what failed. A handler
    /// added after completion is called at once.
    /// </summary>
    public abstract class PlayAssetBundleRequest : CustomYieldInstruction
    {
        public bool IsDone { get; private set; }

        public AssetDeliveryErrorCode Error { get; protected set; }

        public AssetBundle AssetBundle { get; protected set; }

        private Action<PlayAssetBundleRequest> completed;

        public event Action<PlayAssetBundleRequest> Completed
        {
            add
            {
                if (IsDone) value(this);
                else completed += value;
            }
            remove { completed -= value; }
        }

        public override bool keepWaiting => !IsDone;

        protected void RaiseEventLoadCompleted()
        {
            IsDone = true;
            completed?.Invoke(this);
        }
    }
}
