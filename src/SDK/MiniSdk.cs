/*
 * Sets up MoPub mediation on Android and tracks, per ad unit, whether banner, interstitial and
 * rewarded-video ads are loaded and shown. InitMiniSdk picks the first configured id of each kind,
 * seeds the state maps, starts the SDK with five mediated networks and loads the per-format
 * plugins. MoPub events, wired in OnEnable, update the maps and pass one SdkEventType to the
 * single registered callback. The public request and show methods do nothing until the SDK reports
 * initialization. They also check the maps, so a load is not requested twice and a show is not
 * tried before a load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace SDK {
    public class MiniSdk : MonoBehaviour {
        /// <summary>
        /// CreateBanner casts this to MoPubBase.AdPosition by numeric value, so the members must
        /// stay in the same order as that enum.
        /// </summary>
        public enum AdPosition {
            TopLeft,
            TopCenter,
            TopRight,
            Centered,
            BottomLeft,
            BottomCenter,
            BottomRight
        };
        /// <summary>
        /// The numbers are explicit, so reordering members does not change the value a handler
        /// receives.
        /// </summary>
        public enum SdkEventType {
            Initialized = 0,
            BannerLoadedsuccess = 1,
            BannerLoadedFail = 2,
            InterstitialLoadedsuccess = 3,
            InterstitialLoadedFailed = 4,
            InterstitialDismissed = 5,
            InterstitialShown = 6,
            RewardedVideoLoadedsuccess = 7,
            RewardedVideoLoadedFailed = 8,
            RewardedVideoPlayFailed = 9,
            RewardedVideoClosed = 10,
            RewardedVideoShown = 11,
            RewardedVideoReward = 12,
        };
        /// <summary>
        /// Active ids, copied from element 0 of the public arrays by InitAdUnit; every state lookup
        /// below uses them as keys.
        /// </summary>
        private string m_bannerAdUnitId;
        private string m_interstitialAdUnitId;
        private string m_rewardedVideoAdUnitId;

        /// <summary>
        /// Also switches the shared DebugLogger on or off and picks the MoPub log level in
        /// InitMiniSdk.
        /// </summary>
        public bool isDebugMode = true;
        /// <summary>
        /// Only element 0 of each array is read; an empty array makes InitAdUnit throw.
        /// </summary>
        public string[] bannerAdUnitIds = new string[2];
        public string[] interstitialAdUnitIds = new string[2];
        public string[] rewardedVideoAdUnitIds = new string[2];
        /// <summary>
        /// Loaded state per ad unit id: load events set it true, while dismiss, close or
        /// DestroyBanner set it false. Reading an id that was never added throws, so InitMiniSdk
        /// must run before any public method or property.
        /// </summary>
        private Dictionary<string, bool> m_adUnitToLoadedMap = new Dictionary<string, bool>();
        /// <summary>
        /// Visibility per ad unit; only the banner entry is ever changed after seeding.
        /// </summary>
        private Dictionary<string, bool> m_adUnitToShownMap = new Dictionary<string, bool>();
        /// <summary>
        /// Rewards reported for a rewarded-video unit, refreshed on every load of that unit.
        /// </summary>
        private Dictionary<string, List<MoPubBase.Reward>> m_adUnitToRewardsMap = new Dictionary<string, List<MoPubBase.Reward>>();

        //for applove
        public string appLovinSdkKey;
        public string unityGameId;
        public string facebookPlacementId;
        public string vungleAppId;
        public string adMobAppId;
        public string ironSourceAppKey;

        /// <summary>
        /// False until MoPub raises its initialized event; every request and show method checks it
        /// first.
        /// </summary>
        private bool m_isSdkInit;
        /// <summary>
        /// Only one listener is kept; registerSdkCallback replaces any earlier one.
        /// </summary>
        private Action<SdkEventType> m_sdkCallback;
        // Use this for initialization
        public void InitMiniSdk() {
            // Reset so that no ad is requested between this call and the SDK's initialized event.
            m_isSdkInit = false;
            DebugLogger.GetInstance().isDebugMode = isDebugMode;
            // Must come before InitializeSdk, which reads the banner id chosen here.
            InitAdUnit();
            var appLovin = new MoPubBase.SupportedNetwork.AppLovin() {
                NetworkConfiguration = new Dictionary<string, object> {
                    //applovin source sdk id
                    { "sdk_key", appLovinSdkKey }
                }
            };
            var unity = new MoPubBase.SupportedNetwork.Unity() {
                NetworkConfiguration = new Dictionary<string, object> {
                    //unity id
                    { "game_id", unityGameId }
                }
            };
            var fb = new MoPubBase.SupportedNetwork.Facebook() {
                NetworkConfiguration = new Dictionary<string, object> {
                    //facebook placement id
                    { "placement_id", facebookPlacementId }
                }
            };
            var vungle = new MoPubBase.SupportedNetwork.Vungle() {
                NetworkConfiguration = new Dictionary<string, object> {
                    //vungle source sdk id
                    { "appId", vungleAppId }
                }
            };
            var admob = new MoPubBase.SupportedNetwork.AdMob() {
                NetworkConfiguration = new Dictionary<string, object> {
                    //admob source sdk id
                    { "app_id", adMobAppId }
                }
            };
            // Debug mode turns on verbose SDK logging; otherwise MoPub logging is off.
            MoPubBase.LogLevel logLevel = MoPubBase.LogLevel.MPLogLevelNone;
            if(isDebugMode) {
                logLevel = MoPubBase.LogLevel.MPLogLevelDebug;
            }
            // Completion is reported through OnSdkInitializedEvent, which is the only place
            // m_isSdkInit becomes true.
            MoPubAndroid.InitializeSdk(new MoPubBase.SdkConfiguration {
                AdUnitId = m_bannerAdUnitId,
                LogLevel = logLevel,
                MediatedNetworks = new MoPubBase.MediatedNetwork[] {
                    appLovin,
                    admob, unity, fb, vungle
                }
            });
            // Each plugin list holds just the single active id of that format.
            MoPubAndroid.LoadBannerPluginsForAdUnits(new string[] { m_bannerAdUnitId });
            MoPubAndroid.LoadInterstitialPluginsForAdUnits(new string[] { m_interstitialAdUnitId });
            MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(new string[] { m_rewardedVideoAdUnitId });
        }

        void Awake() {
        }
        // Use this for initialization
        void Start() {
        }


        /// <summary>
        /// These are static MoPubManager events, so each subscription is paired with a removal in
        /// OnDisable. Without that, a disabled or destroyed component would keep receiving
        /// callbacks, and re-enabling would attach each handler twice.
        /// </summary>
        void OnEnable() {
            // Subscribe to OnInitialized event
            MoPubManager.OnSdkInitializedEvent += OnSdkInitializedEvent;

            MoPubManager.OnAdLoadedEvent += OnAdLoadedEvent;
            MoPubManager.OnAdFailedEvent += OnAdFailedEvent;

            MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailedEvent;
            MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissedEvent;
            MoPubManager.OnInterstitialShownEvent += OnInterstitialShownEvent;

            MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
            MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
            MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShownEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReciveRewardEvent;
        }

        void OnDisable() {
            // Remove all event handlers
            MoPubManager.OnSdkInitializedEvent -= OnSdkInitializedEvent;

            MoPubManager.OnAdLoadedEvent -= OnAdLoadedEvent;
            MoPubManager.OnAdFailedEvent -= OnAdFailedEvent;

            MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailedEvent;
            MoPubManager.OnInterstitialDismissedEvent -= OnInterstitialDismissedEvent;
            MoPubManager.OnInterstitialShownEvent -= OnInterstitialShownEvent;

            MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
            MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
            MoPubManager.OnRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReciveRewardEvent;
        }

        /// <summary>
        /// If two formats use the same id, they share one map entry, because the second add
        /// overwrites the first.
        /// </summary>
        void InitAdUnit() {
            m_bannerAdUnitId = bannerAdUnitIds[0];
            m_interstitialAdUnitId = interstitialAdUnitIds[0];
            m_rewardedVideoAdUnitId = rewardedVideoAdUnitIds[0];
            AddAdUnitsToStateMaps(m_bannerAdUnitId);
            AddAdUnitsToStateMaps(m_interstitialAdUnitId);
            AddAdUnitsToStateMaps(m_rewardedVideoAdUnitId);
        }

        /// <summary>
        /// Indexer assignment adds or resets the entry, so calling this twice for one id is
        /// harmless.
        /// </summary>
        void AddAdUnitsToStateMaps(string adUnit) {
            m_adUnitToLoadedMap[adUnit] = false;
            m_adUnitToShownMap[adUnit] = false;
        }

        /// <summary>
        /// Example: id "b1", action "load banner" and error "timeout" give "Failed to load banner
        /// ad unit b1: timeout". A null or empty error drops the colon part, and the line is
        /// written only in debug mode.
        /// </summary>
        void AdFailed(string adUnitId, string action, string error) {
            var logContent = "Failed to " + action + " ad unit " + adUnitId;
            if(!string.IsNullOrEmpty(error)) {
                logContent += ": " + error;
            }
            DebugLogger.GetInstance().Log(logContent);
        }

        /// <summary>
        /// Removing first means a null list clears rewards left from an earlier load instead of
        /// keeping them.
        /// </summary>
        void LoadAvailableRewards(string adUnitId, List<MoPubBase.Reward> availableRewards) {
            m_adUnitToRewardsMap.Remove(adUnitId);
            if(availableRewards != null) {
                m_adUnitToRewardsMap[adUnitId] = availableRewards;
            }
        }

        #region MoPub Events
        /******************************* Initialization callbacks ********************************/


        void OnSdkInitializedEvent(string adUnitId) {
            // Opens the gate for every request and show method.
            m_isSdkInit = true;
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.Initialized);
            }
        }
        /***********************************  Banner ***************************************/
        void OnAdLoadedEvent(string adUnitId, float height) {
            // Marks the banner both loaded and shown. ShowBanner then does nothing until
            // HideBanner clears the shown flag, and CreateBanner will not request again.
            m_adUnitToLoadedMap[adUnitId] = true;
            m_adUnitToShownMap[adUnitId] = true;
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.BannerLoadedsuccess);
            }
            
        }

        void OnAdFailedEvent(string adUnitId, string error) {
            // Only logs and notifies; the loaded flag stays false, so CreateBanner may request
            // again.
            AdFailed(adUnitId, "load banner", error);
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.BannerLoadedFail);
            }
        }

        /***********************************  Interstitial Ad ***************************************/

        void OnInterstitialLoadedEvent(string adUnitId) {
            DebugLogger.GetInstance().Log("sdk Interstitial Loaded");
            // Enables ShowInterstitialAd and stops RequestInterstitialAd from asking for another.
            m_adUnitToLoadedMap[adUnitId] = true;
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.InterstitialLoadedsuccess);
            }
        }


        void OnInterstitialFailedEvent(string adUnitId, string error) {
            AdFailed(adUnitId, "load interstitial", error);
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.InterstitialLoadedFailed);
            }
        }


        void OnInterstitialDismissedEvent(string adUnitId) {
            // Clearing the flag after the ad closes lets RequestInterstitialAd load the next one.
            m_adUnitToLoadedMap[adUnitId] = false;
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.InterstitialDismissed);
            }
        }

        /// <summary>
        /// Changes no state; the unit counts as loaded until it is dismissed.
        /// </summary>
        void OnInterstitialShownEvent(string adUnitId) {
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.InterstitialShown);
            }
        }

        /***********************************  Rewarded Video ***************************************/

        void OnRewardedVideoLoadedEvent(string adUnitId) {
            // Fetched from the SDK on each load and stored through LoadAvailableRewards, which
            // drops any earlier list.
            List<MoPubBase.Reward> availableRewards = MoPubAndroid.GetAvailableRewards(adUnitId);
            m_adUnitToLoadedMap[adUnitId] = true;
            LoadAvailableRewards(adUnitId, availableRewards);
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.RewardedVideoLoadedsuccess);
            }
        }


        void OnRewardedVideoFailedEvent(string adUnitId, string error) {
            AdFailed(adUnitId, "load rewarded video", error);
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.RewardedVideoLoadedFailed);
            }
        }

        void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error) {
            AdFailed(adUnitId, "play rewarded video", error);
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.RewardedVideoPlayFailed);
            }
        }

        void OnRewardedVideoClosedEvent(string adUnitId) {
            // Like an interstitial dismiss, closing frees RequestRewardedVideo to load again; a
            // play failure leaves the flag true.
            m_adUnitToLoadedMap[adUnitId] = false;
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.RewardedVideoClosed);
            }
        }

        void OnRewardedVideoShownEvent(string adUnitId) {
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.RewardedVideoShown);
            }
        }

        /// <summary>
        /// The reward name and amount are not passed on; listeners only learn that a reward was
        /// earned.
        /// </summary>
        void OnRewardedVideoReciveRewardEvent(string adUnitId, string param, float val) {
            if(m_sdkCallback != null) {
                m_sdkCallback(SdkEventType.RewardedVideoReward);
            }
        }
        #endregion
        /// <summary>
        /// Register before InitMiniSdk if the Initialized event must be seen; a later registration
        /// misses events already raised.
        /// </summary>
        public void registerSdkCallback(Action<SdkEventType> callback) {
            m_sdkCallback = callback;
        }
        #region MoPub Function
        public void CreateBanner(AdPosition adPos = AdPosition.BottomCenter) {
            DebugLogger.GetInstance().Log("--------");
            // Skipped while the unit is marked loaded, so an existing banner is not requested
            // again.
            if(m_isSdkInit && !m_adUnitToLoadedMap[m_bannerAdUnitId]) {
                DebugLogger.GetInstance().Log("requesting banner with AdUnit: " + m_bannerAdUnitId);
                MoPubAndroid.CreateBanner(m_bannerAdUnitId, (MoPubBase.AdPosition)adPos);
            }
            DebugLogger.GetInstance().Log("--------");
        }

        public void DestroyBanner() {
            // Clears both flags so that CreateBanner can request a fresh banner.
            if(m_isSdkInit && m_adUnitToLoadedMap[m_bannerAdUnitId]) {
                MoPubAndroid.DestroyBanner(m_bannerAdUnitId);
                m_adUnitToLoadedMap[m_bannerAdUnitId] = false;
                m_adUnitToShownMap[m_bannerAdUnitId] = false;
            }
        }

        public void ShowBanner() {
            // The shown flag keeps repeated calls from reaching the SDK; a banner that has just
            // loaded already counts as shown.
            if(m_isSdkInit && m_adUnitToLoadedMap[m_bannerAdUnitId] && !m_adUnitToShownMap[m_bannerAdUnitId]) {
                MoPubAndroid.ShowBanner(m_bannerAdUnitId, true);
                m_adUnitToShownMap[m_bannerAdUnitId] = true;
            }
        }

        public void HideBanner() {
            if(m_isSdkInit && m_adUnitToLoadedMap[m_bannerAdUnitId] && m_adUnitToShownMap[m_bannerAdUnitId]) {
                // Hiding passes false to the same SDK call that is used for showing.
                MoPubAndroid.ShowBanner(m_bannerAdUnitId, false);
                m_adUnitToShownMap[m_bannerAdUnitId] = false;
            }
        }

        public void RequestInterstitialAd() {
            if(m_isSdkInit && !m_adUnitToLoadedMap[m_interstitialAdUnitId]) {
                DebugLogger.GetInstance().Log("requesting interstitial with AdUnit: " + m_interstitialAdUnitId);
                MoPubAndroid.RequestInterstitialAd(m_interstitialAdUnitId, string.Empty, string.Empty);
            }
        }

        public void ShowInterstitialAd() {
            // The flag stays true until the dismissed event, so a second call before then reaches
            // the SDK again.
            if(m_isSdkInit && m_adUnitToLoadedMap[m_interstitialAdUnitId]) {
                MoPubAndroid.ShowInterstitialAd(m_interstitialAdUnitId);
            }
        }


        public void RequestRewardedVideo() {
            if(m_isSdkInit && !m_adUnitToLoadedMap[m_rewardedVideoAdUnitId]) {
                DebugLogger.GetInstance().Log("requesting rewarded video with AdUnit: " + m_rewardedVideoAdUnitId);
                MoPubAndroid.RequestRewardedVideo(m_rewardedVideoAdUnitId, null, null, null, 99999d, 99999d, null);
            }
        }

        public void ShowRewardedVideo() {
            // The flag stays true until the closed event, so repeated calls before then all reach
            // the SDK.
            if(m_isSdkInit && m_adUnitToLoadedMap[m_rewardedVideoAdUnitId]) {
                MoPubAndroid.ShowRewardedVideo(m_rewardedVideoAdUnitId, null);
            }
        }
        #endregion
        /// <summary>
        /// These read the maps directly and throw if InitMiniSdk has not run.
        /// </summary>
        public bool isBannerAdLoaded => m_adUnitToLoadedMap[m_bannerAdUnitId];
        public bool isInterstitialAdLoaded => m_adUnitToLoadedMap[m_interstitialAdUnitId];
        public bool isRewardedAdLoaded => m_adUnitToLoadedMap[m_rewardedVideoAdUnitId];
    }
}
