/*
 * Bootstraps the game from one persistent object. Awake closes the loading page and publishes the
 * instance in g_Init. Start then sets up sound, tasks, spin timing, a race manager and fog, shows
 * the main page and sends the login log. Every frame, Update passes the elapsed time to the active
 * main page and counts down the player-data timers. Each timer is clamped to zero and raises its
 * event once when it runs out. Losing focus, pausing and quitting all stamp the offline time, save
 * locally and sync with the server.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameInit : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null before any GameInit has woken, and a later instance
    /// replaces it.
    /// </summary>
    public static GameInit g_Init = null;
    public bool isTest = false;

    void Awake()
    {
        PageMgr.ClosePage<UILoading>();
        gameObject.name = "GameInit";
        g_Init = this;
    }

    void Start()
    {
        //--初始化数据
        InitData();
        // Keeping this object across scene loads means the countdowns in Update continue in every
        // scene.
        DontDestroyOnLoad(this.gameObject);
        PageMgr.ShowPage<UIGameMain>();

        EndlessRandom.InitOffGroupParam();
        SceneViewTools.Init();
        ThirdPartAppLogEventTool.SendLogin(Global.gPlayerData.iPlayerLv);

    }

    void InitData()
    {
        { // 初始化声音系统
            SoundMgr.GetInstance().Init(this.transform);
        }

        //--任务管理初始化
        TaskMgr.GetInstance().Init();
        SpinMgr.RefreshTime();

        // Created at run time and not marked persistent, so it lives in the scene that is active
        // at this point.
        GameObject raceMgrObj = new GameObject();
        raceMgrObj.name = "RaceMgr";
        raceMgrObj.AddMissingComponent<RaceMgr>();

        FogMgr.GetInstance();

        // NewBag makes this block run once per save. The endless count is seeded from config only
        // when it is zero or negative, so an existing positive count is kept.
        if (!Global.gPlayerData.NewBag)
        {
            Global.gPlayerData.NewBag = true;
            if (Global.gPlayerData.iCurEndlessNum <= 0)
            {
                Global.gPlayerData.iCurEndlessNum = Excel_Conf.GetConfigIntValue(Excel_Conf.endlessNums);
            }
        }
    }

    private void Update()
    {
        // Time.deltaTime is scaled time, so every countdown here pauses while Time.timeScale is 0.
        float secs = Time.deltaTime;

        // --game main Update
        if (UIGameMain.Instance != null && UIGameMain.Instance.isActive)
        {
            UIGameMain.Instance.OnUpdate(secs);
        }

        // All the timers follow one pattern. Each ticks only while positive and is clamped to 0
        // when it crosses zero. The next frame then skips it, so its event fires once. Example:
        // 0.01 left with a frame of 0.016 gives -0.006, which is set to 0 and raises the event.
        if (Global.gPlayerData.fFreeGetCarTime > 0f)
        {
            Global.gPlayerData.fFreeGetCarTime -= secs;
            if(Global.gPlayerData.fFreeGetCarTime <= 0)
            {
                Global.gPlayerData.fFreeGetCarTime = 0;
                EventManager.Trigger("RefreshShopRedPoint");
            }
        }

        if(Global.gPlayerData.FreeBonusTime > 0)
        {
            Global.gPlayerData.FreeBonusTime -= secs;
            if(Global.gPlayerData.FreeBonusTime <= 0)
            {
                Global.gPlayerData.FreeBonusTime = 0;
                EventManager.Trigger("FreeBonusTime");
            }
        }

        if(Global.gPlayerData.Money5Time > 0)
        {
            Global.gPlayerData.Money5Time -= secs;
            if(Global.gPlayerData.Money5Time <= 0)
            {
                Global.gPlayerData.Money5Time = 0;
                EventManager.Trigger("Refresh_5_SpeedUp");
            }
        }

        if(Global.gPlayerData.ShowFreeBonusTime > 0)
        {
            Global.gPlayerData.ShowFreeBonusTime -= secs;
            if(Global.gPlayerData.ShowFreeBonusTime <= 0)
            {
                Global.gPlayerData.ShowFreeBonusTime = 0;
                EventManager.Trigger("ShowFreeBonusTime");
            }
        }

        // The null check comes first, so a missing speedUp never stops the other timers from
        // updating.
        if (Global.gPlayerData.speedUp != null && Global.gPlayerData.speedUp.durationTime > 0)
        {
            if(Global.gPlayerData.speedUp.durationTime > 0)
            {
                Global.gPlayerData.speedUp.durationTime -= secs;
            }

            if(Global.gPlayerData.speedUp.durationTime <= 0)
            {
                Global.gPlayerData.speedUp.durationTime = 0;
                EventManager.Trigger("StopSpeedUp");
            }
        }
        if (Global.gPlayerData.SpinFreeTime > 0)
        {
            Global.gPlayerData.SpinFreeTime -= secs;
            if(Global.gPlayerData.SpinFreeTime <= 0)
            {
                Global.gPlayerData.SpinFreeTime = 0;
                EventManager.Trigger("SpinTimeComplete");
            }
        }
    }

    /// <summary>
    /// Only focus loss acts here: the time is stamped, the data saved, then the "UP" comparison
    /// sent. Regaining focus returns at once.
    /// </summary>
    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus) return;

        Global.gPlayerData.LastOffLineTime = System.DateTime.Now;
        Global.gPlayerData.SaveData();
        ServerMgr.GetInstance().CompareData("UP", null, null);
    }

    /// <summary>
    /// Unity passes true when the app is paused. On resume, any
    /// merge-car drag in progress is reset, so a drag started before the pause is not left hanging.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        Debug.Log("OnApplicationPause=" + isPause);
        if (!isPause)
        {
            EventManager.Trigger("RefreshLineReward");
            if(UIGameMain.Instance != null)
            {
                UIGameMain.Instance.m_MergeCarMgr.ResetDrag();
            }
        }
        else
        {
            Global.gPlayerData.LastOffLineTime = System.DateTime.Now;
            Global.gPlayerData.SaveData();
            ServerMgr.GetInstance().CompareData("UP", null, null);
        }
    }
    void OnApplicationQuit()
    {
        Global.gPlayerData.LastOffLineTime = System.DateTime.Now;
        Global.gPlayerData.SaveData();
        ServerMgr.GetInstance().CompareData("UP", null, null);
    }
    /// <summary>
    /// Only an OffAds restore changes anything, by setting IsShowAds. Every other item type is
    /// ignored.
    /// </summary>
    private void onRestore(PayItemType arg1, UnityEngine.Purchasing.Product arg2)
    {
        if(arg1== PayItemType.OffAds)
        {
            Global.gPlayerData.IsShowAds = true;
        }
    }
}
