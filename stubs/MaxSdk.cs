// Stand-in for the AppLovin MAX ad SDK, plainly: the SDK initializes at once, ads load at once, and a
// shown ad closes at once (a rewarded one gives its reward first); each shown ad raises the ad-revenue
// event. Nothing is fetched or shown on a screen.
using System;
using System.Collections.Generic;

public class MaxSdkBase
{
    [Serializable]
    public class AdInfo
    {
        public string AdUnitIdentifier;
        public string AdFormat;
        public string NetworkName;
        public string Placement;
        public double Revenue;
    }

    public class SdkConfiguration
    {
        public bool IsSuccessfullyInitialized = true;
    }

    public class Reward
    {
        public string Label = "reward";
        public int Amount = 1;
    }
}

public static class MaxSdk
{
    private static readonly HashSet<string> loaded = new HashSet<string>();
    public static bool IsInitialized { get; private set; }

    public static void SetSdkKey(string key) { }
    public static void InitializeSdk()
    {
        IsInitialized = true;
        MaxSdkCallbacks.OnSdkInitializedEvent?.Invoke(new MaxSdkBase.SdkConfiguration());
    }
    public static void LoadInterstitial(string adUnitId) => Load(adUnitId, MaxSdkCallbacks.Interstitial.OnAdLoadedEvent);
    public static void LoadRewardedAd(string adUnitId) => Load(adUnitId, MaxSdkCallbacks.Rewarded.OnAdLoadedEvent);
    public static bool IsInterstitialReady(string adUnitId) => loaded.Contains(adUnitId);
    public static bool IsRewardedAdReady(string adUnitId) => loaded.Contains(adUnitId);

    public static void ShowInterstitial(string adUnitId)
    {
        if (!loaded.Remove(adUnitId)) return;
        var info = Shown(adUnitId, "INTER");
        MaxSdkCallbacks.Interstitial.OnAdHiddenEvent?.Invoke(adUnitId, info);
    }

    public static void ShowRewardedAd(string adUnitId)
    {
        if (!loaded.Remove(adUnitId)) return;
        var info = Shown(adUnitId, "REWARDED");
        MaxSdkCallbacks.Rewarded.OnAdReceivedRewardEvent?.Invoke(adUnitId, new MaxSdkBase.Reward(), info);
        MaxSdkCallbacks.Rewarded.OnAdHiddenEvent?.Invoke(adUnitId, info);
    }

    public static void HideBanner(string adUnitId) => Console.WriteLine($"[MAX] banner {adUnitId} hidden");
    public static void ShowMediationDebugger() => Console.WriteLine("[MAX] mediation debugger shown");

    private static void Load(string adUnitId, Action<string, MaxSdkBase.AdInfo> onLoaded)
    {
        loaded.Add(adUnitId);
        onLoaded?.Invoke(adUnitId, new MaxSdkBase.AdInfo { AdUnitIdentifier = adUnitId });
    }

    private static MaxSdkBase.AdInfo Shown(string adUnitId, string format)
    {
        Console.WriteLine($"[MAX] {format} ad {adUnitId} shown");
        var info = new MaxSdkBase.AdInfo { AdUnitIdentifier = adUnitId, AdFormat = format, NetworkName = "stand-in", Placement = "", Revenue = 0.001 };
        MaxSdkCallbacks.OnAdRevenuePaidEvent?.Invoke(adUnitId, info);
        return info;
    }
}

public static class MaxSdkCallbacks
{
    public static Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;
    public static Action<string, MaxSdkBase.AdInfo> OnAdRevenuePaidEvent;

    public static class Interstitial
    {
        public static Action<string, MaxSdkBase.AdInfo> OnAdLoadedEvent;
        public static Action<string, MaxSdkBase.AdInfo> OnAdHiddenEvent;
    }

    public static class Rewarded
    {
        public static Action<string, MaxSdkBase.AdInfo> OnAdLoadedEvent;
        public static Action<string, MaxSdkBase.AdInfo> OnAdHiddenEvent;
        public static Action<string, MaxSdkBase.Reward, MaxSdkBase.AdInfo> OnAdReceivedRewardEvent;
    }
}
