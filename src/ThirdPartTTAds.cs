/*
 * Drives rewarded and full-screen video ads from a native Android ad class through an
 * AndroidJavaObject. ShowRewardedAd and ShowInterstitialAd check the network, show a UIMask, arm a
 * 5-second timeout and either show a cached ad or start loading one. The native side then calls
 * the on* methods, which move each ad's state between UnLoad, StartLoad and Loaded, show the ad
 * once cached and hand the result to a stored one-shot callback. Update fails the request if
 * nothing is cached or shown in time.
 */
using UnityEngine;
using System;

public class ThirdPartTTAds : MonoBehaviour
{
    private static ThirdPartTTAds g_Instance = null;
    private Action m_OnInterstitialAdClose;
    private Action<bool> m_OnRewardAdback;
    private static Action m_StartLoadCallBack;
    private string RewardIDAndroid = "YOUR_REWARD_VIDEO_ID_ANDROID";
    private string FullScreenIDAndroid = "YOUR_FULLSCREEN_VIDEO_ID_ANDROID";
    private string RewardIDIOS = "YOUR_REWARD_VIDEO_ID_IOS";
    private string FullScreenIDIOS = "YOUR_FULLSCREEN_VIDEO_ID_IOS";
    private const string cfg_AdsClassName = "com.quararix.toutiaoads.Ads";
    private const string AppIDAndroid = "YOUR_APP_ID_ANDROID";
    private const string AppIDIOS = "YOUR_APP_ID_IOS";

    private AndroidJavaObject m_Class;
    /// <summary>
    /// Set only by the reward verification callback and read when the reward ad closes. It decides
    /// whether the caller is told the ad paid out.
    /// </summary>
    private static bool m_bCanReward;
    /// <summary>
    /// Seconds left before a pending request is given up; 0 means no timeout is running. It is
    /// reset to 0 when an ad is cached or shown.
    /// </summary>
    private static float curTime;
    private static float maxTime = 5;
    /// <summary>
    /// Static, unlike the per-instance full-screen state, so the reward state stays readable
    /// through CurRewardType.
    /// </summary>
    private static TTAdsLoadType m_RewardType;
    private TTAdsLoadType m_FullScreenType;

    public static void Init(Transform trans)
    {
        if (g_Instance == null)
        {
            // Creates a dedicated GameObject under trans. Later calls are ignored once the
            // instance exists.
            g_Instance = new GameObject(typeof(ThirdPartTTAds).Name).AddMissingComponent<ThirdPartTTAds>();
            g_Instance.transform.parent = trans;
            g_Instance.InitSDKAndroid();
        }
    }

    public static void ShowRewardedAd(Action<bool> onRewardAdBack = null, Action StartLoadCallBack = null)
    {
        if (!IsNetWorkAvail())
        {
            if (onRewardAdBack != null)
                onRewardAdBack(false);
            TipsMgr.GetInstance().ShowTips("NoNetwork");
            return;
        }

        if (g_Instance != null)
        {
            // Fires either when loading starts or just before a cached ad is shown, whichever
            // comes first. It is cleared after that one call.
            m_StartLoadCallBack = StartLoadCallBack;
            curTime = maxTime;
            PageMgr.ShowPage<UIMask>();
            // Cleared so that a verification left over from an earlier ad cannot grant this one.
            m_bCanReward = false;
            g_Instance.ShowRewardVideoAndroid(onRewardAdBack);
        }
        else
        {
            TipsMgr.GetInstance().ShowTips("LoadAdsFailed");
            if (onRewardAdBack != null)
                onRewardAdBack(false);
            LoadingMgr.InitAds();
        }
    }

    public static void ShowInterstitialAd(Action onAdClose = null)
    {
        if (!IsNetWorkAvail())
        {
            if (onAdClose != null)
                onAdClose();
            TipsMgr.GetInstance().ShowTips("NoNetwork");
            return;
        }
        if (g_Instance != null)
        {
            curTime = maxTime;
            PageMgr.ShowPage<UIMask>();
            g_Instance.ShowFullScreenVideoAndroid(onAdClose);
        }
        else
        {
            TipsMgr.GetInstance().ShowTips("LoadAdsFailed");
            if (onAdClose != null)
                onAdClose();
            LoadingMgr.InitAds();
        }
    }



    public void InitSDKAndroid()
    {
        m_Class = new AndroidJavaObject(cfg_AdsClassName);
        // IDs from the config table replace the field defaults before they are passed to the
        // native InitSDK call.
        RewardIDAndroid = Excel_Conf.GetConfigStringValue(Excel_Conf.TTAds_RewardVideoID_Android);
        FullScreenIDAndroid = Excel_Conf.GetConfigStringValue(Excel_Conf.TTAds_FullScreenVideoID_Android);
        if (m_Class != null)
        {
            m_Class.Call("InitSDK", AppIDAndroid, RewardIDAndroid, FullScreenIDAndroid);
        }
    }

    public void LoadRewardVideoAndroid()
    {
        if (!IsNetWorkAvail())
        {
            m_RewardType = TTAdsLoadType.UnLoad;
            DoRewardAdBack(false);
            return;
        }
        // A load starts only from UnLoad. While one is running or an ad is already cached, the
        // call does nothing, and a waiting show continues from onRewardVideoCached.
        if (m_RewardType != TTAdsLoadType.UnLoad)
        {
            return;
        }
        if (m_Class != null)
        {
            m_Class.Call("LoadRewardVideo");
        }
    }

    public void LoadFullScreenVideoAndroid()
    {
        if (!IsNetWorkAvail())
        {
            m_FullScreenType = TTAdsLoadType.UnLoad;
            DoIntersititialAdBack(false);
            return;
        }
        if (m_FullScreenType != TTAdsLoadType.UnLoad)
        {
            return;
        }
        if (m_Class != null)
        {
            m_Class.Call("LoadFullScreenVideo");
        }
    }

    public void ShowRewardVideoAndroid(Action<bool> onRewardAdBack = null)
    {
        if (m_Class == null || !IsNetWorkAvail())
        {
            if (onRewardAdBack != null)
                onRewardAdBack(false);
            else
                TipsMgr.GetInstance().ShowTips("LoadAdsFailed");
            return;
        }
        // The callback is kept even when the ad still has to load, because onRewardVideoCached
        // calls back into this method with it to show the ad.
        m_OnRewardAdback = onRewardAdBack;
        if (m_RewardType != TTAdsLoadType.Loaded)
        {
            LoadRewardVideoAndroid();
        }
        else
        {
            if (m_StartLoadCallBack != null)
            {
                m_StartLoadCallBack();
                m_StartLoadCallBack = null;
            }
            Debugger.Log("ShowRewardVideo");
            m_Class.Call("ShowRewardVideo");
        }
    }

    public void ShowFullScreenVideoAndroid(Action onAdClose = null)
    {
        if (m_Class == null || !IsNetWorkAvail())
        {
            if (onAdClose != null)
                onAdClose();
            else
                TipsMgr.GetInstance().ShowTips("LoadAdsFailed");
            return;
        }
        m_OnInterstitialAdClose = onAdClose;
        if (m_FullScreenType != TTAdsLoadType.Loaded)
        {
            LoadFullScreenVideoAndroid();
        }
        else
        {
            m_Class.Call("ShowFullScreenVideo");
        }
    }




    public void InitSDKIOS()
    {

        RewardIDIOS = Excel_Conf.GetConfigStringValue(Excel_Conf.TTAds_RewardVideoID_IOS);
        FullScreenIDIOS = Excel_Conf.GetConfigStringValue(Excel_Conf.TTAds_FullScreenVideoID_IOS);
    }

    public void LoadRewardVideoIOS()
    {
        if (!IsNetWorkAvail())
        {
            m_RewardType = TTAdsLoadType.UnLoad;
            DoRewardAdBack(false);
            return;
        }
        if (m_RewardType != TTAdsLoadType.UnLoad)
        {
            return;
        }
    }

    public void LoadFullScreenVideoIOS()
    {
        if (!IsNetWorkAvail())
        {
            m_FullScreenType = TTAdsLoadType.UnLoad;
            DoIntersititialAdBack(false);
            return;
        }
        if (m_FullScreenType != TTAdsLoadType.UnLoad)
        {
            return;
        }
    }

    public void ShowRewardVideoIOS(Action<bool> onRewardAdBack = null)
    {
        if (!IsNetWorkAvail())
        {
            if (onRewardAdBack != null)
                onRewardAdBack(false);
            else
                TipsMgr.GetInstance().ShowTips("NoNetwork");
            return;
        }
        m_OnRewardAdback = onRewardAdBack;
        // Unlike the Android path, only UnLoad leads to a load here.
        if (m_RewardType == TTAdsLoadType.UnLoad)
        {
            LoadRewardVideoIOS();
        }
        else
        {


        }
    }

    public void ShowFullScreenVideoIOS(Action onAdClose = null)
    {
        if (!IsNetWorkAvail())
        {
            if (onAdClose != null)
                onAdClose();
            else
                TipsMgr.GetInstance().ShowTips("LoadAdsFailed");
            return;
        }
        m_OnInterstitialAdClose = onAdClose;
        if (m_FullScreenType == TTAdsLoadType.UnLoad)
        {
            LoadFullScreenVideoIOS();
        }
        else
        {

        }
    }


    public void OnInitBack(string appID, string rewardID, string FullScreenID)
    {
        Debugger.Log("InitBack: appID:YOUR_APP_ID_ANDROID RewardID:" + rewardID + " FullScreenID:" + FullScreenID);
        // Preloads a reward ad as soon as the SDK is up; no full-screen ad is preloaded here.
        LoadRewardVideoAndroid();
    }
    //激励视频广告开始加载
    public void onRewardVideoStartLoad(string ID)
    {
        m_RewardType = TTAdsLoadType.StartLoad;
        Debugger.Log("onRewardVideoStartLoad");
        if (m_StartLoadCallBack != null)
        {
            m_StartLoadCallBack();
            m_StartLoadCallBack = null;
        }
    }
    //激励视频广告展示错误回调,若调用show接口导致广告未展示,也会触发该回调,此时无Activity回调
    public void onRewardVideoError(int Code, string Msg)
    {
        Debugger.Log("onRewardVideoError: Code:" + Code + " Msg:" + Msg);
        m_RewardType = TTAdsLoadType.UnLoad;
        DoRewardAdBack(false);
    }
    //激励视频缓存成功回调
    public void onRewardVideoCached(string ID)
    {

        Debugger.Log("onRewardVideoCached");
        m_RewardType = TTAdsLoadType.Loaded;
        // Only a show that is waiting for this load continues here; a plain preload just marks the
        // ad as loaded. Resetting curTime stops the timeout once the ad is ready.
        if (m_OnRewardAdback != null)
        {
            ShowRewardVideoAndroid(m_OnRewardAdback);
        }
        curTime = 0;
    }

    //激励视频广告展示回调
    public void onRewardVideoShow(string ID)
    {


        Debugger.Log("onRewardVideoShow");
        // A shown ad is used up, so the state returns to UnLoad for the next load.
        m_RewardType = TTAdsLoadType.UnLoad;
        PageMgr.ClosePage<UIMask>();
        curTime = 0;
    }
    //激励视频广告透传点击回调
    public void onRewardVideoBarClick(string ID)
    {

        Debugger.Log("onRewardVideoBarClick");
    }
    //激励视频广告关闭回调
    public void onRewardVideoClose(string ID)
    {


        Debugger.Log("onRewardVideoClose");
        // The result depends on the verification that arrived before the close. Afterwards the
        // flag is cleared and the next ad is preloaded.
        DoRewardAdBack(m_bCanReward);
        m_bCanReward = false;
        LoadRewardVideoAndroid();//预加载
    }
    //激励视频广告播放完毕后回调
    public void onRewardVideoComplete(string ID)
    {

        Debugger.Log("onRewardVideoComplete");
    }
    //激励视频广告播放错误时回调
    public void onRewardVideoPlayError(string ID)
    {

        Debugger.Log("onRewardVideoError");
        m_RewardType = TTAdsLoadType.UnLoad;
        // Passes isPlayError so the player sees the play-failure tip rather than the load-failure
        // one.
        DoRewardAdBack(false, true);
    }
    //激励视频广告奖励校验结果回调, 若服务端返回62001表示奖励校验成功
    public void onRewardVideoVerify(bool rewardVerify, int rewardAmount, string rewardName)
    {

        Debugger.Log("onRewardVideoVerify");
        m_bCanReward = rewardVerify;
    }
    //插屏视频广告开始加载
    public void onFullScreenVideoStartLoad(string ID)
    {
        m_FullScreenType = TTAdsLoadType.StartLoad;
        Debugger.Log("onFullScreenVideoStartLoad");
    }
    //插屏视频广告展示错误回调
    public void onFullScreenVideoError(int Code, string Msg)
    {
        m_FullScreenType = TTAdsLoadType.UnLoad;
        Debugger.Log("onFullScreenVideoError: Code:" + Code + " Msg:" + Msg);
        DoIntersititialAdBack(false);
    }
    //插屏视频缓存成功回调
    public void onFullScreenVideoCached(string ID)
    {
        m_FullScreenType = TTAdsLoadType.Loaded;
        if (m_OnInterstitialAdClose != null)
        {
            ShowFullScreenVideoAndroid(m_OnInterstitialAdClose);
        }
        curTime = 0;
    }
    //插屏视频广告展示回调
    public void onFullScreenVideoShow(string ID)
    {
        Debugger.Log("onFullScreenVideoShow");
        PageMgr.ClosePage<UIMask>();
        m_FullScreenType = TTAdsLoadType.UnLoad;
        curTime = 0;
    }
    //插屏视频广告透传点击回调
    public void onFullScreenVideoBarClick(string ID)
    {
        Debugger.Log("onFullScreenVideoBarClick");
    }
    //插屏视频广告关闭回调
    public void onFullScreenVideoClose(string ID)
    {
        Debugger.Log("onFullScreenVideoClose");
        // Closing a full-screen ad counts as success, while a skip reports failure. The callback
        // runs in both cases; only the tip differs.
        DoIntersititialAdBack(true);
        LoadFullScreenVideoAndroid();//预加载
    }
    //插屏视频广告播放完毕后回调
    public void onFullScreenVideoComplete(string ID)
    {
        Debugger.Log("onFullScreenVideoComplete");
    }
    //视频广告点击跳过按钮回调
    public void onFullScreenVideoSkip(string ID)
    {
        Debugger.Log("onFullScreenVideoSkip");
        DoIntersititialAdBack(false);
    }
    //激励视频广告展示错误回调,若调用show接口导致广告未展示,也会触发该回调,此时无Activity回调
    public void onVideoError(string param)
    {
        // The payload is a code and a message joined by '|', for example "3|timeout" gives code 3.
        // A non-numeric code makes Convert.ToInt32 throw.
        string[] strs = param.Split('|');
        if (strs.Length < 2)
        {
            Debugger.Log("onRewardVideoError param error");
            return;
        }
        onRewardVideoError(Convert.ToInt32(strs[0]), strs[1]);
    }
    //激励视频广告奖励校验结果回调, 若服务端返回62001表示奖励校验成功
    public void onRewardVerify(string param)
    {
        string[] strs = param.Split('|');
        if (strs.Length < 3)
        {
            Debugger.Log("onRewardVideoonVerify param error");
            return;
        }
        // Expects flag, amount and name, as in "true|10|coin". Convert.ToBoolean takes true or
        // false text in any letter case and throws on anything else.
        bool rewardVerify = Convert.ToBoolean(strs[0]);
        onRewardVideoVerify(rewardVerify, Convert.ToInt32(strs[1]), strs[2]);
    }
    //插屏视频广告播放错误时回调
    public void onFullScreenError(string param)
    {
        string[] strs = param.Split('|');
        if (strs.Length < 2)
        {
            Debugger.Log("onRewardVideoError param error");
            return;
        }
        onFullScreenVideoError(Convert.ToInt32(strs[0]), strs[1]);
    }
    //初始化回调
    public void onInitBack(string param)
    {
        string[] strs = param.Split('|');
        if (strs.Length < 3)
        {
            Debugger.Log("onInitBack: param error");
            return;
        }
        OnInitBack(strs[0], strs[1], strs[2]);
    }

    /// <summary>
    /// Runs and clears the full-screen callback at most once per request. With no callback stored,
    /// nothing happens, and the mask is not closed either.
    /// </summary>
    private void DoIntersititialAdBack(bool result)
    {
        if (m_OnInterstitialAdClose != null)
        {
            PageMgr.ClosePage<UIMask>();
            m_OnInterstitialAdClose();
            m_OnInterstitialAdClose = null;
            if (!result)
            {
                TipsMgr.GetInstance().ShowTips("LoadAdsFailed");
            }

        }
    }
    /// <summary>
    /// On success, every watch-video task has its counter raised and dependent UI is refreshed
    /// before the caller hears the result. On failure, only the tip is chosen. Clearing the
    /// callback makes later events for the same ad do nothing.
    /// </summary>
    private void DoRewardAdBack(bool result, bool isPlayError = false)
    {
        if (m_OnRewardAdback != null)
        {
            PageMgr.ClosePage<UIMask>();
            if (result)
            {
                //播放广告成功
                foreach (var item in Global.gPlayerData.TaskInfoDic)
                {
                    if (item.Value.taskSubType == (int)TaskSubTypeEnum.WacthVideo)
                    {
                        item.Value.currentNum++;
                    }
                }
                EventManager.Trigger("RefreshTaskRedPoint");
                CarModelMgr.GetInstance().UpdateCarModelVideoNum();
            }
            else if (isPlayError)
            {
                TipsMgr.GetInstance().ShowTips("AdvPlayDefeated");
            }
            else
            {
                TipsMgr.GetInstance().ShowTips("LoadAdsFailed");
            }
            m_OnRewardAdback(result);
            m_OnRewardAdback = null;

        }
    }


    private void Update()
    {
        // When the countdown reaches zero, both kinds of request are failed. Each handler does
        // nothing if its callback was already used or never set.
        if (curTime > 0)
        {
            curTime -= Time.deltaTime;
            if (curTime <= 0)
            {
                curTime = 0;
                DoRewardAdBack(false);
                DoIntersititialAdBack(false);
            }
        }
    }

    public static bool IsNetWorkAvail()
    {
        // Any reachability other than NotReachable counts as online, carrier data included.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static TTAdsLoadType CurRewardType
    {
        get
        {
            return m_RewardType;
        }
    }


    private void OnApplicationFocus(bool focus)
    {
        // Closes the mask on refocus only while the reward state is UnLoad, which is also the
        // state right after an ad has been shown.
        if (focus && m_RewardType == TTAdsLoadType.UnLoad)
            PageMgr.ClosePage<UIMask>();
    }
}
