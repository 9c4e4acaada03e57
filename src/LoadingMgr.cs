/*
 * Boots the game from one persistent root object and keeps Global.gPlayerData pointing at its
 * player data. Awake loads the config tables; in their callback it reads the country code, loads
 * or recreates the player data and starts the SDKs. Awake also picks the UI language and adds the
 * timer component. Update counts down a 30-second scene-load timeout and two rank refresh timers
 * stored in RankMgr. Payment callbacks registered in InitSDK grant diamonds or the ads purchase,
 * and fire a one-shot init callback when products arrive.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public static class Global
{
    /// <summary>
    /// This holds the same reference as LoadingMgr.gPlayerData only after Init runs. If
    /// LoadingMgr.gPlayerData is replaced later, Init must be called again.
    /// </summary>
    public static PlayerData gPlayerData = null;

    public static void Init()
    {
        gPlayerData = LoadingMgr.Inst.gPlayerData;
    }
}

public class LoadingMgr : MonoBehaviour
{
    private static LoadingMgr _inst;
    public static LoadingMgr Inst
    {
        get { return _inst; }
    }

    /// <summary>
    /// 游戏根节点
    /// </summary>
    private GameObject _rootObject;
    public GameObject RootObject
    {
        get { return _rootObject; }
    }

    // 是否载入出生数据
    public bool isUsedData = false;
    //是否是调试模式
    public bool isDebug = false;
    //是否加载视频和广告相关
    public bool IsShowVideoBtn;

    public PlayerData gPlayerData;

    public SystemLanguage CurLanguageType;//当前语言类型

    public bool IsLoadCompleteScene = false;
    /// <summary>
    /// Seconds the loading scene may take before LoadSceneTimeOut is triggered.
    /// </summary>
    private float m_maxTimeOut = 30;
    private float m_CurTimeOut;

    public string CurCountryCode;

    private Action m_OnInitCallBack;

    private void Awake()
    {
        // Inst is set here, so Global.Init and any other use of Inst only works after this Awake
        // has run.
        _inst = this;
        DeviceInfo.Init();
        Application.targetFrameRate = 200;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        _rootObject = gameObject;
        m_CurTimeOut = m_maxTimeOut;
        if (isDebug)
        {
            ExtendTool.AddMissingComponent<FPS>(gameObject);
            ExtendTool.AddMissingComponent<Consolation.TestConsole>(gameObject);
            PageMgr.ShowPage<UIDebug>();
        }

        Debugger.useLog = isDebug;
        Debugger.isShowStack = isDebug;
        // If loading the player data throws, a fresh PlayerData replaces it and Global.Init
        // re-points Global to it. Either way, InitSDK below finds non-null player data.
        Game.TableMgr.GetInstance().LoadConfig(() =>
        {
            try
            {
                CurCountryCode = Tools.StorageTool.CountryCode();
                Debugger.Log("get country code:" + Tools.StorageTool.CountryCode() + "---isCN=" + JudgeCountryCodeIsCN());
                InitPlayerData();
            }
            catch (Exception e)
            {
                Debugger.Log("---------------------InitPlayerDataError = {0}", e);
                gPlayerData = new PlayerData();
                gPlayerData.InitData();
                Global.Init();
            }
            InitSDK();
        });
        InitLanguage();

        // 添加计时器到根结点
        ExtendTool.AddMissingComponent<TimerMgr>(gameObject);

        // Keeps this root object, and the components added to it such as TimerMgr, across scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }

    private void InitLanguage()
    {
        Debugger.Log("wtf.........");
        Debugger.Log("curLanguage = " + Application.systemLanguage + " IP=" + Network.player.ipAddress + " GUid=" + Network.player.guid);
        Debugger.Log("InitLanguage  Screen.width={0}, Screen.height={1}", Screen.width, Screen.height);
        // Every Chinese variant maps to Chinese. Any language other than Chinese, French or
        // Russian falls back to English.
        SystemLanguage language = Application.systemLanguage;
        if (language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
        {
            CurLanguageType = SystemLanguage.Chinese;
        }
        else if (language == SystemLanguage.French)
        {
            CurLanguageType = SystemLanguage.French;
        }
        else if (language == SystemLanguage.Russian)
        {
            CurLanguageType = SystemLanguage.Russian;
        }
        else
        {
            CurLanguageType = SystemLanguage.English;
        }
    }

    private void InitPlayerData()
    {
        // A fresh object is created first, so a skipped or failed load still leaves defaults in
        // place. Global.Init runs only after loading, because the ref load may replace the object.
        gPlayerData = new PlayerData();
        if (isUsedData)
        {
            try
            {
                Tools.StorageTool.LoadClassFromLocal(ref gPlayerData);
            }
            catch (Exception e)
            {
                Debugger.Log("readPlayerData Error={0}", e.Message);
            }
        }
        Global.Init();
        // A save that was left at Guide02 resumes from Guide01.
        if (Global.gPlayerData.iGuideId == GuideEnum.Guide02)
        {
            Global.gPlayerData.iGuideId = GuideEnum.Guide01;
        }
        Global.gPlayerData.InitData();
    }

    void Start()
    {
        IsLoadCompleteScene = false;
        PageMgr.ShowPage<UILoading>();
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;

        // After firing, the timer is clamped to 0, which fails the > 0 test, so LoadSceneTimeOut
        // fires at most once. For example, after 30 seconds of frames with IsLoadCompleteScene
        // still false, it fires once and then stops counting.
        if (m_CurTimeOut > 0 && !IsLoadCompleteScene)
        {
            m_CurTimeOut -= deltaTime;
            if (m_CurTimeOut <= 0)
            {
                m_CurTimeOut = 0;
                EventManager.Trigger("LoadSceneTimeOut");
                Debugger.Log("m_CurTimeOut");
            }
        }

        // The rank refresh timers count down to 0 and stay there until RankMgr sets them again.
        if (RankMgr.GetInstance().RefreshEndLessRankTime > 0)
        {
            RankMgr.GetInstance().RefreshEndLessRankTime -= deltaTime;
            if (RankMgr.GetInstance().RefreshEndLessRankTime <= 0)
            {
                RankMgr.GetInstance().RefreshEndLessRankTime = 0;
            }
        }

        if (RankMgr.GetInstance().RefreshMapLevelRankTime > 0)
        {
            RankMgr.GetInstance().RefreshMapLevelRankTime -= deltaTime;
            if (RankMgr.GetInstance().RefreshMapLevelRankTime <= 0)
            {
                RankMgr.GetInstance().RefreshMapLevelRankTime = 0;
            }
        }
    }

    public void InitCallBack(Action InitCallBack)
    {
        // The callback is kept until the first product list arrives in onGetProduct.
        m_OnInitCallBack = InitCallBack;
    }

    public void InitSDK()
    {
        // Event, share and ad SDKs start only when IsShowVideoBtn is set. Notifications and
        // payments start in every case.
        if (IsShowVideoBtn)
        {
            ThirdPartEventTool.Init(transform);
            ThirdPartAppLogEventTool.Init();
            ThirdPartDouYinShare.Init();
            ThirdPartTTAds.Init(transform);
            if (Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartTTAds.Init(transform);
            }
            else
            {
                ThirdPartAds.Init(transform);
            }
        }
        ThirdPartNotifacation.RegNotification(transform);
        ThirdPartLocalNotifacation.RegNotification(transform);
        ThirdPartPay.GetInstance().Init(onGetProduct, onBuyResult, onRestore);

        // The flag lives in player data, so first_start_loading is sent once per profile, and
        // Start_Loading is sent on later launches.
        if (!Global.gPlayerData.FirstStartLoadingOpen)
        {
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.first_start_loading);
            Global.gPlayerData.FirstStartLoadingOpen = true;
        }
        else
        {
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.Start_Loading);
        }
    }

    private void InitSuccessCallBack()
    {
    }

    private void onGetProduct(Dictionary<PayItemType, Product> obj)
    {
        // Setting the callback to null after calling it keeps later product updates from running
        // it again.
        if (m_OnInitCallBack != null)
        {
            Debugger.Log("onGetProduct");
            m_OnInitCallBack();
            m_OnInitCallBack = null;
        }
        UIDiamondShopMgr.GetInstance().shopDic = obj;
    }

    private void onBuyResult(PayItemType arg1, Product arg2, bool arg3)
    {
        PageMgr.ClosePage<UIMask>();
        Debugger.Log("arg1=" + arg1 + "-arg3=" + arg3);
        // arg3 is the success flag. A failed purchase only closes the mask.
        if (arg3)
        {
            if (arg1 == PayItemType.OffAds)
            {
                gPlayerData.IsShowAds = true;
            }
            else if ((int)arg1 >= 30 && (int)arg1 <= 5700)
            {
                // Product types whose integer value lies between 30 and 5700 inclusive take this
                // branch. Their diamond amount comes from UIDiamondShopMgr, and both log events
                // are sent.
                int diamond;
                //更改钻石数量
                diamond = UIDiamondShopMgr.GetInstance().GetDiamondByType(arg1);
                Global.gPlayerData.ChangeDiamond(diamond);
                ThirdPartAppLogEventTool.SendGetCoins("钻石", "钻石商店购买", diamond, Global.gPlayerData.iOwnDiamond);
                ThirdPartEventTool.UnitCharge((int)arg1);
            }
            TipsMgr.GetInstance().ShowTips("BuySucessed", new object[] { });
        }
    }

    private void onRestore(PayItemType arg1, Product arg2)
    {
        Debugger.Log("onRestore= payType={0} arg2={1}", arg1, arg2);
        if (arg1 == PayItemType.OffAds)
        {
            gPlayerData.IsShowAds = true;
        }
        else
        {
            // Restored non-ads products add their diamonds straight to iOwnDiamond, without the
            // coin and charge events that a purchase sends.
            Global.gPlayerData.iOwnDiamond += UIDiamondShopMgr.GetInstance().GetDiamondByType(arg1);
        }
    }

    public bool JudgeCountryCodeIsCN()
    {
        // This is a substring test, so any code containing CN matches. CurCountryCode must already
        // be set, as Awake's config callback does; a null value throws here.
        if (CurCountryCode.Contains("CN"))
        {
            return true;
        }
        return false;
    }

    public static void InitAds()
    {
        // Only logs which ad region applies; no ad SDK is started here.
        if (Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
        {
            Debugger.Log("加载国内广告");
        }
        else
        {
            Debugger.Log("加载国外广告");
        }
    }
}
