/*
 * The kinds of ad (interstitial, rewarded and banner), numbered 0 to 2.
 */
namespace Beltelio.HyperCasual
{
    public enum AdType
    {
        Interstitial = 0,
        Rewarded = 1,
        Banner = 2,
    }
}
