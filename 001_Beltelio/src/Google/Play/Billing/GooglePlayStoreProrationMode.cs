/*
 * Lists Google Play subscription proration modes, with Unknown as the zero value.
 */
namespace Google.Play.Billing
{
    public enum GooglePlayStoreProrationMode
    {
        Unknown,
        ImmediateWithTimeProration,
        ImmediateAndChargeProratedPrice,
        ImmediateWithoutProration,
    }
}
