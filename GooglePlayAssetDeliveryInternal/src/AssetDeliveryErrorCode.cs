/*
 * Outcome codes for an asset bundle request, where NoError means success.
 */
namespace Google.Play.AssetDelivery
{
    public enum AssetDeliveryErrorCode
    {
        NoError = 0,
        AppUnavailable = 1,
        BundleUnavailable = 2,
        NetworkError = 3,
        InternalError = 4,
    }
}
