/*
 * Exposes banner, interstitial and rewarded-video ads from a MiniSdk component through static
 * calls. Init attaches one instance and registers SdkCallback, and the SDK's Initialized event
 * sets m_Init. Each show path checks the network, then m_Init and isNeedAds, which returns false
 * as written, so the instance methods take their early-return branch. While a caller waits, its
 * callback is held in m_OnInterstitialAdClose or m_OnRewardAdback and the UIMask page is open. The
 * callback is completed either by an SDK event or by Update when the shared curTime countdown
 * reaches zero.
 */
using SDK;
using System;
using UnityEngine;

public class ThirdPartAds : MonoBehaviour
{
    static ThirdPartAds g_Instance;
    MiniSdk m_miniSdk;
    bool m_Init = false;
    Action m_OnInterstitialAdClose;
    Action<bool> m_OnRewardAdback;
    /// <summary>
    /// Timeout in seconds shared by both ad kinds. ShowInterstitialAd and ShowRewardedAd set
    /// curTime to this value, load-success events clear it, and Update fails any waiting callbacks
    /// when it runs out.
    /// </summary>
    static float maxTime = 5;
    static float curTime = 0f;

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init(Transform trans)
    {
        // Repeated Init calls keep the first instance. InitSDK only looks MiniSdk up, so that
        // component must already be on the same GameObject.
        if (g_Instance == null)
        {
            g_Instance = ExtendTool.AddMissingComponent<ThirdPartAds>(trans.gameObject);
            g_Instance.InitSDK();
        }
    }

    /// <summary>
    /// 显示横幅
    /// </summary>
    /// <param name="adPos"></param>
    public static void ShowBanner(MiniSdk.AdPosition adPos = MiniSdk.AdPosition.BottomCenter)
    {
        if (g_Instance != null)
            g_Instance._ShowBanner(adPos);
    }

    /// <summary>
    /// 隐藏横幅
    /// </summary>
    public static void HideBanner()
    {
        if (g_Instance != null)
            g_Instance._HideBanner();
    }

    /// <summary>
    /// 播放插屏
    /// </summary>
    public static void ShowInterstitialAd(Action onAdClose = null)
    {
        // When offline, the caller is still released and a tip is shown, but neither the mask nor
        // the countdown is started.
        if (!IsNetWorkAvail())
        {
            if (onAdClose != null)
                onAdClose();
            TipsMgr.GetInstance().ShowTips("NoNetwork");
            return;
        }
        if (g_Instance != null)
        {
            // Arms the 5-second timeout before showing the mask. If no SDK event clears curTime,
            // Update later closes the mask and releases the caller.
            curTime = maxTime;
            PageMgr.ShowPage<UIMask>();
            g_Instance._ShowInterstitialAd(onAdClose);
        }
        else
        {
            // With no instance, the caller is released at once and LoadingMgr.InitAds is asked to
            // set ads up, so a later call can succeed.
            if (onAdClose != null)
                onAdClose();
            LoadingMgr.InitAds();
        }
    }

    /// <summary>
    /// 播放激励视频
    /// </summary>
    public static void ShowRewardedAd(Action<bool> onRewardAdBack = null)
    {
        if (!IsNetWorkAvail())
        {
            TipsMgr.GetInstance().ShowTips("NoNetwork");
            if (onRewardAdBack != null)
                onRewardAdBack(false);
            return;
        }

        if (g_Instance != null)
        {
            curTime = maxTime;
            PageMgr.ShowPage<UIMask>();
            g_Instance._ShowRewardedAd(onRewardAdBack);
        }
        else
        {
            if (onRewardAdBack != null)
                onRewardAdBack(false);
            LoadingMgr.InitAds();
        }
    }

    // 是否需要广告
    bool isNeedAds
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// 初始化广告
    /// </summary>
    public void InitSDK()
    {
        // The callback is registered before InitMiniSdk, so the Initialized event reaches
        // SdkCallback and sets m_Init.
        m_miniSdk = g_Instance.gameObject.GetComponent<SDK.MiniSdk>();

        if (m_miniSdk == null)
        {
            Debugger.LogError("ads SDK配置项不存在");
            return;
        }

        m_miniSdk.registerSdkCallback(SdkCallback);
        m_miniSdk.InitMiniSdk();
    }

    public void _ShowBanner(MiniSdk.AdPosition adPos = MiniSdk.AdPosition.BottomCenter)
    {
        if (!m_Init || !isNeedAds)
        {
            Debugger.Log("广告还未成功初始化");
            return;
        }
        if (!IsNetWorkAvail())
        {
            Debugger.Log("网络不可用");
            return;
        }
        m_miniSdk.CreateBanner(adPos);
    }

    public void _ShowInterstitialAd(Action onAdClose = null)
    {
        // Undoes what ShowInterstitialAd started: it releases the caller, closes the mask and
        // stops the countdown.
        if (!m_Init || !isNeedAds)
        {
            Debugger.Log("广告还未成功初始化");
            if (onAdClose != null)
                onAdClose();
            PageMgr.ClosePage<UIMask>();
            curTime = 0f;
            return;
        }
        // The callback is stored only when an ad is already loaded. Otherwise a load is requested
        // and the caller is released right away, so the next InterstitialLoadedsuccess does not
        // show an ad for it.
        if (m_miniSdk.isInterstitialAdLoaded)
        {
            m_miniSdk.ShowInterstitialAd();
            m_OnInterstitialAdClose = onAdClose;
        }
        else
        {
            if (IsNetWorkAvail())
                m_miniSdk.RequestInterstitialAd();
            onAdClose();
        }
    }

    public void _HideBanner()
    {
        if (!m_Init || !isNeedAds)
        {
            Debugger.Log("广告还未成功初始化");
            return;
        }
        m_miniSdk.HideBanner();
    }

    public void _ShowRewardedAd(Action<bool> onRewardAdBack = null)
    {
        if (!m_Init || !isNeedAds)
        {
            Debugger.Log("广告还未成功初始化");
            if (onRewardAdBack != null)
                onRewardAdBack(false);
            PageMgr.ClosePage<UIMask>();
            curTime = 0f;
            return;
        }
        if (m_miniSdk.isRewardedAdLoaded)
        {
            m_miniSdk.ShowRewardedVideo();
        }
        else
        {
            // A non-null stored callback means a request is already waiting, so no second load is
            // requested and only the callback is replaced.
            if (m_OnRewardAdback == null)
            {
                if (!IsNetWorkAvail())
                {
                    PageMgr.ClosePage<UIMask>();
                    onRewardAdBack(false);
                    return;
                }
                m_miniSdk.RequestRewardedVideo();
            }
        }
        // Stored on every path that gets this far. RewardedVideoLoadedsuccess shows the video only
        // while this is set, and an earlier waiting caller is dropped without a result.
        m_OnRewardAdback = onRewardAdBack;
    }

    /// <summary>
    /// SDK广告回调
    /// </summary>
    /// <param name="sdkEventType"></param>
    private void SdkCallback(MiniSdk.SdkEventType sdkEventType)
    {
        Utils.DebugLogger.GetInstance().Log("小游戏SDK 回调:" + sdkEventType);
        switch (sdkEventType)
        {
            // Once ready, a rewarded video is preloaded when online, so a later ShowRewardedAd can
            // find it loaded.
            case MiniSdk.SdkEventType.Initialized:
                this.m_Init = true;
                if (IsNetWorkAvail())
                    m_miniSdk.RequestRewardedVideo();
                break;

            case MiniSdk.SdkEventType.BannerLoadedsuccess:
                m_miniSdk.ShowBanner();
                break;
            case MiniSdk.SdkEventType.BannerLoadedFail:
                break;

            // A load success stops the timeout and shows the ad only if a caller is waiting.
            case MiniSdk.SdkEventType.InterstitialLoadedsuccess:
                curTime = 0f;
                if (m_OnInterstitialAdClose != null)
                    m_miniSdk.ShowInterstitialAd();
                break;

            case MiniSdk.SdkEventType.InterstitialLoadedFailed:
                break;

            case MiniSdk.SdkEventType.InterstitialDismissed:
                DoIntersititialAdBack(true);
                break;
            // The next interstitial is requested as soon as one is shown, so it is ready for the
            // following call.
            case MiniSdk.SdkEventType.InterstitialShown:
                if (IsNetWorkAvail())
                    m_miniSdk.RequestInterstitialAd();
                break;

            case MiniSdk.SdkEventType.RewardedVideoLoadedsuccess:
                curTime = 0f;
                if (m_OnRewardAdback != null)
                    m_miniSdk.ShowRewardedVideo();
                break;
            case MiniSdk.SdkEventType.RewardedVideoLoadedFailed:
                DoRewardAdBack(false);
                break;
            case MiniSdk.SdkEventType.RewardedVideoPlayFailed:
                DoRewardAdBack(false);
                break;

            // Closing only preloads the next video. The waiting caller is completed by
            // RewardedVideoReward, a failure event or the timeout.
            case MiniSdk.SdkEventType.RewardedVideoClosed:
                if (IsNetWorkAvail())
                    m_miniSdk.RequestRewardedVideo();
                break;
            case MiniSdk.SdkEventType.RewardedVideoReward:
                DoRewardAdBack(true);
                break;
            case MiniSdk.SdkEventType.RewardedVideoShown:
                PageMgr.ClosePage<UIMask>();
                break;
        }
    }

    /// <summary>
    /// Always closes the mask, then invokes any waiting callback once and clears it. The failure
    /// tip appears only on the timeout path, which passes false.
    /// </summary>
    private void DoIntersititialAdBack(bool result)
    {
        PageMgr.ClosePage<UIMask>();
        if (m_OnInterstitialAdClose != null)
        {
            m_OnInterstitialAdClose();
            m_OnInterstitialAdClose = null;
            if (!result)
                TipsMgr.GetInstance().ShowTips("LoadAdsFailed");
        }
    }
    /// <summary>
    /// Does nothing when no caller is waiting, so a late reward or timeout after completion is
    /// ignored. On success it bumps each task of subtype WacthVideo and refreshes the red point and
    /// car video count before the callback runs.
    /// </summary>
    private void DoRewardAdBack(bool result)
    {
        if (m_OnRewardAdback != null)
        {
            PageMgr.ClosePage<UIMask>();
            if (result)
            {
                foreach (var item in Global.gPlayerData.TaskInfoDic)
                {
                    if (item.Value.taskSubType == (int)TaskSubTypeEnum.WacthVideo)
                        item.Value.currentNum++;
                }

                EventManager.Trigger("RefreshTaskRedPoint");
                CarModelMgr.GetInstance().UpdateCarModelVideoNum();
            }
            else
                TipsMgr.GetInstance().ShowTips("LoadAdsFailed");
            m_OnRewardAdback(result);
            // Clearing the callback means a reward is counted at most once per request.
            m_OnRewardAdback = null;
        }
    }

    private void Update()
    {
        // At 60 fps the 5-second countdown expires after about 300 frames. It then fails both
        // kinds of waiting callback, and each handler ignores the call when nothing is pending.
        if (curTime > 0f)
        {
            curTime -= Time.deltaTime;
            if (curTime <= 0f)
            {
                curTime = 0;
                DoRewardAdBack(false);
                DoIntersititialAdBack(false);
            }
        }
    }

    private static bool IsNetWorkAvail()
    {
        // Any reachability other than NotReachable counts as online, whether it is a carrier
        // network or a local one.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
