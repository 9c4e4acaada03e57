// Stand-in for the MoPub Unity plugin (MoPubBase, MoPubAndroid, MoPubManager): no ad network; calls are logged and events come only from the host.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubBase
{
    public enum AdPosition { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }
    public enum LogLevel { MPLogLevelDebug, MPLogLevelNone }

    public struct Reward
    {
        public string Label;
        public int Amount;
    }

    public class MediatedNetwork
    {
        public Dictionary<string, object> NetworkConfiguration { get; set; }
    }

    public class SupportedNetwork : MediatedNetwork
    {
        public class AppLovin : SupportedNetwork { }
        public class Unity : SupportedNetwork { }
        public class Facebook : SupportedNetwork { }
        public class Vungle : SupportedNetwork { }
        public class AdMob : SupportedNetwork { }
    }

    public struct SdkConfiguration
    {
        public string AdUnitId;
        public LogLevel LogLevel;
        public MediatedNetwork[] MediatedNetworks;
    }
}

// Every call only logs: with no ad network nothing loads or shows; MoPubManager.Host* raise the results.
public class MoPubAndroid : MoPubBase
{
    static void Log(string call) { Debug.Log("MoPubAndroid." + call); }

    /// <summary>
    /// Unlike the MoPub plugin, where InitializeSdk starts the native SDK and later raises
    /// OnSdkInitializedEvent by itself, nothing here ever raises that event; code that waits for it
    /// goes on only once HostSdkInitialized is called.
    /// </summary>
    public static void InitializeSdk(SdkConfiguration sdkConfiguration) { Log("InitializeSdk " + sdkConfiguration.AdUnitId); }
    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) { Log("LoadBannerPluginsForAdUnits " + string.Join(",", adUnitIds)); }
    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) { Log("LoadInterstitialPluginsForAdUnits " + string.Join(",", adUnitIds)); }
    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds) { Log("LoadRewardedVideoPluginsForAdUnits " + string.Join(",", adUnitIds)); }
    // No rewarded video is ever loaded, so no unit offers a reward.
    public static List<Reward> GetAvailableRewards(string adUnitId) { return new List<Reward>(); }
    public static void CreateBanner(string adUnitId, AdPosition position) { Log("CreateBanner " + adUnitId + " " + position); }
    public static void DestroyBanner(string adUnitId) { Log("DestroyBanner " + adUnitId); }
    public static void ShowBanner(string adUnitId, bool shouldShow) { Log("ShowBanner " + adUnitId + " " + shouldShow); }
    public static void RequestInterstitialAd(string adUnitId, string keywords = "", string userDataKeywords = "") { Log("RequestInterstitialAd " + adUnitId); }
    public static void ShowInterstitialAd(string adUnitId) { Log("ShowInterstitialAd " + adUnitId); }
    public static void RequestRewardedVideo(string adUnitId, List<object> mediationSettings = null, string keywords = null, string userDataKeywords = null,
        double latitude = 99999d, double longitude = 99999d, string customerId = null) { Log("RequestRewardedVideo " + adUnitId); }
    public static void ShowRewardedVideo(string adUnitId, string customData = null) { Log("ShowRewardedVideo " + adUnitId); }
}

/// <summary>
/// The plugin's MoPubManager is a MonoBehaviour that turns native callbacks into these events; here
/// it is a plain static class with no callbacks.
/// </summary>
public static class MoPubManager
{
    public static event Action<string> OnSdkInitializedEvent;
    public static event Action<string, float> OnAdLoadedEvent;
    public static event Action<string, string> OnAdFailedEvent;
    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, string> OnInterstitialFailedEvent;
    public static event Action<string> OnInterstitialDismissedEvent;
    public static event Action<string> OnInterstitialShownEvent;
    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;

    // Host API (stand-in only): raise one event as the native SDK would.
    public static void HostSdkInitialized(string adUnitId) { if (OnSdkInitializedEvent != null) OnSdkInitializedEvent(adUnitId); }
    public static void HostAdLoaded(string adUnitId, float height) { if (OnAdLoadedEvent != null) OnAdLoadedEvent(adUnitId, height); }
    public static void HostAdFailed(string adUnitId, string error) { if (OnAdFailedEvent != null) OnAdFailedEvent(adUnitId, error); }
    public static void HostInterstitialLoaded(string adUnitId) { if (OnInterstitialLoadedEvent != null) OnInterstitialLoadedEvent(adUnitId); }
    public static void HostInterstitialFailed(string adUnitId, string error) { if (OnInterstitialFailedEvent != null) OnInterstitialFailedEvent(adUnitId, error); }
    public static void HostInterstitialDismissed(string adUnitId) { if (OnInterstitialDismissedEvent != null) OnInterstitialDismissedEvent(adUnitId); }
    public static void HostInterstitialShown(string adUnitId) { if (OnInterstitialShownEvent != null) OnInterstitialShownEvent(adUnitId); }
    public static void HostRewardedVideoLoaded(string adUnitId) { if (OnRewardedVideoLoadedEvent != null) OnRewardedVideoLoadedEvent(adUnitId); }
    public static void HostRewardedVideoFailed(string adUnitId, string error) { if (OnRewardedVideoFailedEvent != null) OnRewardedVideoFailedEvent(adUnitId, error); }
    public static void HostRewardedVideoFailedToPlay(string adUnitId, string error) { if (OnRewardedVideoFailedToPlayEvent != null) OnRewardedVideoFailedToPlayEvent(adUnitId, error); }
    public static void HostRewardedVideoClosed(string adUnitId) { if (OnRewardedVideoClosedEvent != null) OnRewardedVideoClosedEvent(adUnitId); }
    public static void HostRewardedVideoShown(string adUnitId) { if (OnRewardedVideoShownEvent != null) OnRewardedVideoShownEvent(adUnitId); }
    public static void HostRewardedVideoReceivedReward(string adUnitId, string label, float amount) { if (OnRewardedVideoReceivedRewardEvent != null) OnRewardedVideoReceivedRewardEvent(adUnitId, label, amount); }
}
