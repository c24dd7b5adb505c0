/*
 * Wraps the MaxSdk calls for interstitial, rewarded and banner ads and keeps flags that callers
 * can poll. Initialize must run first. It attaches the SDK handlers and then starts the SDK, and
 * once the SDK reports that it is ready, Initialized turns true and both the interstitial and
 * rewarded units load. When either kind of ad is hidden, AdPlaying clears and that unit loads
 * again, so the next show has an ad ready. Closing an interstitial also runs the callback that was
 * given to ShowInterstitial.
 */
namespace Beltelio.HyperCasual
{
    using System;
    using UnityEngine;

    /// <summary>
    /// MAX SDK によるインタースティシャル、リワード、バナー広告
    /// </summary>
    public class AdService : MonoBehaviour
    {
        [SerializeField] string sdkKey;
        [SerializeField] string interstitialAdUnitId;
        [SerializeField] string rewardedAdUnitId;
        [SerializeField] string bannerAdUnitId;

        /// <summary>
        /// Holds only the latest callback passed to ShowInterstitial; a second call before the
        /// first ad closes replaces it.
        /// </summary>
        Action onInterstitialClosed;

        public bool Initialized { get; private set; }
        public bool AdPlaying { get; private set; }
        public bool LastAdShown { get; private set; }
        public bool LastRewardedReceived { get; private set; }
        /// <summary>
        /// The &amp;&amp; stops MaxSdk from being asked before the init handler has set
        /// Initialized, so these stay false until then.
        /// </summary>
        public bool InterstitialReady { get { return Initialized && MaxSdk.IsInterstitialReady(interstitialAdUnitId); } }
        public bool RewardedReady { get { return Initialized && MaxSdk.IsRewardedAdReady(rewardedAdUnitId); } }

        public void Initialize()
        {
            // The handlers are attached before SetSdkKey and InitializeSdk run, so they are in
            // place when the SDK starts raising events.
            MaxSdkCallbacks.OnSdkInitializedEvent += _ =>
            {
                Initialized = true;
                MaxSdk.LoadInterstitial(interstitialAdUnitId);
                MaxSdk.LoadRewardedAd(rewardedAdUnitId);
            };
            MaxSdkCallbacks.Interstitial.OnAdHiddenEvent += (_, __) =>
            {
                AdPlaying = false;
                MaxSdk.LoadInterstitial(interstitialAdUnitId);
                onInterstitialClosed?.Invoke();
            };
            // ShowRewarded resets this flag and only this handler sets it, so after a rewarded ad
            // closes it tells whether a reward was granted.
            MaxSdkCallbacks.Rewarded.OnAdReceivedRewardEvent += (_, __, ___) => LastRewardedReceived = true;
            MaxSdkCallbacks.Rewarded.OnAdHiddenEvent += (_, __) =>
            {
                AdPlaying = false;
                MaxSdk.LoadRewardedAd(rewardedAdUnitId);
            };
            MaxSdk.SetSdkKey(sdkKey);
            MaxSdk.InitializeSdk();
        }

        public void ShowInterstitial(Action onClosed)
        {
            onInterstitialClosed = onClosed;
            AdPlaying = true;
            // LastAdShown records which kind was shown last: true for an interstitial and false
            // for a rewarded ad, whether or not the ad actually appeared.
            LastAdShown = true;
            MaxSdk.ShowInterstitial(interstitialAdUnitId);
        }

        public void ShowRewarded()
        {
            AdPlaying = true;
            LastAdShown = false;
            LastRewardedReceived = false;
            MaxSdk.ShowRewardedAd(rewardedAdUnitId);
        }

        public void LoadRewarded()
        {
            MaxSdk.LoadRewardedAd(rewardedAdUnitId);
        }

        public void HideBanner()
        {
            MaxSdk.HideBanner(bannerAdUnitId);
        }

        public void ShowMediationDebugger()
        {
            MaxSdk.ShowMediationDebugger();
        }
    }
}
