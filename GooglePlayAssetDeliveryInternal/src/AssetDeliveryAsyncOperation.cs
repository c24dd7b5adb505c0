using Google.Play.Common.Internal;
#if UNITY_ANDROID

namespace Google.Play.AssetDelivery.Internal
{
    internal class AssetDeliveryAsyncOperation<TResult> : PlayAsyncOperationImpl<TResult, AssetDeliveryErrorCode>
    {
        public override bool IsSuccessful => !IsError && Error == AssetDeliveryErrorCode.NoError;
    }
}
#endif
