/*
 * Holds one player's progress as a single serializable object, which SaveData writes to local
 * storage in one piece. Spend methods clamp balances at zero. Diamond changes go to the server,
 * and most balance changes raise EventManager events so the interface text refreshes; cash gains
 * are throttled through _RankScoreTime. Six settings booleans share the byte SettingFlag, one bit
 * each. Level setters cap values at configured maxima, and InitData starts the guide from
 * iGuideId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;
using PJEnum;

[Serializable]
public class PlayerData
{
    //买的车数量统计
    public int[] buyCarsNum = new int[50];
    //当前拥有的现金
    public decimal nOwnMoney = 20000;
    //当前拥有的邦币
    public int iOwnDiamond ;
    /// <summary>
    /// Lowered by ConsumeDaiBi and tested by JudgeDaiBiIsFull; ChangeDaiBi leaves it unchanged.
    /// </summary>
    public decimal iOwnDaiBi;
    //当前使用的车的id
    public int iCurUsedCarId = 1;
    //最长失败次数
    public int MapFailCount;
    //标记最大解锁的车的ID
    private int m_iMaxLockedCarId = 1;
    //标记当前游戏关卡
    private int iMapLevel = 1;
    public int MapLevelComplete;
    // Reward Data
    public int signInDays;
    public System.DateTime signInTime= System.DateTime.Now;
    public GuideEnum iGuideId = GuideEnum.Guide01;
    //当前车的所有升级情况
    public int[] curItemCarId = new int[12];
    //保存购买的车辆信息
    public List<CacheCarData> CacheCarDataList;
    /// <summary>
    /// 当前语言
    /// </summary>
    public E_language curLanguage;
    //当前购买的升级情况
    public Dictionary<int, int> buyItemDic = new Dictionary<int, int>();
    //任务进度字典
    public Dictionary<int, TaskProgressInfo> TaskInfoDic = new Dictionary<int, TaskProgressInfo>();

    public DateTime everyDayTask = DateTime.Now;
    //商店相关的金币转盘数据
    public int SpinRewardNum = 3;//剩余免费次数
    public DateTime SpinTimeStamp = DateTime.Now;

    public float fFreeGetCarTime;

    //保存达到5级解锁免费金币的时间
    public float Money5Time;

    //下次显示免费奖励的时间
    public float ShowFreeBonusTime;
    public int FreeGetCoinTime;//免费金币次数
    public int FreeGetCoinNum;

    //记录上次免费升级时间2020.5.8 改
    public float LastFreeUpgrade;
    //记录转盘免费抽奖的冷却时间，一分钟内免费刷新
    public float SpinFreeTime;

    //当前拥有的玩家经验值
    public int iPlayerExp;

	public SpeedUp speedUp = new SpeedUp(1, 0);
	//记录后台状态转化时间
	public DateTime _LastOffLineTime = DateTime.Now;

    //上次刷新现金显示的时间，超过2秒才刷新
    public long _RankScoreTime = DateTime.Now.Ticks;

    /// <summary>
    /// Each flag constant is a distinct bit inside SettingFlag, so the flags can be toggled
    /// independently.
    /// </summary>
    private const byte FlagFirstStartLoading = 0x01;
    private const byte FlagFirstEnterGame = 0x02;
    //是否展示图片广告
    private const byte m_IsShowAds = 0x04;
    private const byte m_PlaySound = 0x08;
    private const byte m_IsShake = 0x10;

    private const byte m_NewBag = 0x20;

    public bool isShowAirDrop = false;
    public bool isAppraise = false;

    /// <summary>
    /// Default value 0x18: sound and shake on, all other flags off.
    /// </summary>
    private byte SettingFlag = (m_PlaySound | m_IsShake);
    public float fMaxHistorySpeed;
    public float fLastSpeed;
    //记录免费获取全部加速卡的时间，2020.1.6改
    public float FreeBonusTime = -1;
    //记录玩家等级
    private int m_iPlayerLv = 1;
    public int iCurEndlessNum = 3;
    public string sPlayerName = "---";
    public string sPlayerID = "---";
    private int iMatchMapLevel = 1;
    /// <summary>
    /// Running total for ChangeAdvScore; it is not saved through any public member and resets to 0
    /// each time it reaches 10.
    /// </summary>
    private int AdvScore = 0;

    private float m_iMaxEndlessDistance;
    public long NewLastFreeUpgrade;
    //记录排行榜回归数据时间  //服务器上线时
    public long LastRequestMapLevelRankDataTime;
    public long LastRequestEndLessRankDataTime;
    /// <summary>
    /// Created on first read of RankDataDic, so reads through the property never return null.
    /// </summary>
    private Dictionary<RankType, RankServerData> m_RankDataDic;

    //广告币
    public int iAdCoin;
    //加入小组的人数
    public int join_count;
    //领步回车的次数
    public int MultiMapFailCount;
    //是否完成垃圾桶引导
    public bool IsCompleteTrashGuide;
    //是否显示匹配赛引导界面
    public bool IsShowGuideMatchFightPanel;

    //车模ID
    public int CarModelUseId;
    /// <summary>
    /// Created on first read of CarModelDataDic, so reads through the property never return null.
    /// </summary>
    private Dictionary<int, CarModelInfo> m_CarModelDataDic;

    public int iMaxLockedCarId
    {
        get { return m_iMaxLockedCarId; }
        set { m_iMaxLockedCarId = value; }
    }

    public float SpeedUpTime
    {
        get
        {
            // A null speedUp reads as zero remaining time.
            if (speedUp != null)
            {
                return speedUp.durationTime;
            }
            return 0f;
        }
    }

    /// <summary>
    /// Passes 2 as the first SpeedUp argument whether it creates a new one or extends the existing
    /// one, then raises StartSpeedUp.
    /// </summary>
    public void ChangeSpeedUp(int time)
    {
        if (speedUp == null)
        {
            speedUp = new SpeedUp(2, time);
        }
        else
        {
            speedUp.Add(2, time);
        }
        EventManager.Trigger("StartSpeedUp");
    }

    public int iPlayerLv
    {
        get { return m_iPlayerLv; }
        set { m_iPlayerLv = value; }
    }

    public float iMaxEndlessDistance
    {
        get { return m_iMaxEndlessDistance; }
        set { m_iMaxEndlessDistance = value; }
    }

    public Dictionary<int, CarModelInfo> CarModelDataDic
    {
        get
        {
            if (m_CarModelDataDic == null)
            {
                m_CarModelDataDic = new Dictionary<int, CarModelInfo>();
            }
            return m_CarModelDataDic;
        }
    }

    public Dictionary<RankType, RankServerData> RankDataDic
    {
        get
        {
            if (m_RankDataDic == null)
            {
                m_RankDataDic = new Dictionary<RankType, RankServerData>();
            }
            return m_RankDataDic;
        }
    }

    public bool NewBag
    {
        // Example: with SettingFlag 0x18, 0x20 & 0x18 is 0, so this reads false; setting it true
        // makes SettingFlag 0x38.
        get { return (m_NewBag & SettingFlag) == m_NewBag; }
        set
        {
            if (value)
                SettingFlag = (byte)(SettingFlag | m_NewBag);
            else
                SettingFlag = (byte)(SettingFlag & ~m_NewBag);
        }
    }

    public bool IsShake
    {
        get { return (m_IsShake & SettingFlag) == m_IsShake; }
        set
        {
            if (value)
                SettingFlag = (byte)(SettingFlag | m_IsShake);
            else
                SettingFlag = (byte)(SettingFlag & ~m_IsShake);
        }
    }

    public bool PlaySound
    {
        get { return (m_PlaySound & SettingFlag) == m_PlaySound; }
        set
        {
            if (value)
                SettingFlag = (byte)(SettingFlag | m_PlaySound);
            else
                SettingFlag = (byte)(SettingFlag & ~m_PlaySound);
        }
    }

    public bool FirstEnterGameOpen
    {
        get { return (FlagFirstEnterGame & SettingFlag) == FlagFirstEnterGame; }
        set
        {
            if (value)
                SettingFlag = (byte)(SettingFlag | FlagFirstEnterGame);
            else
                SettingFlag = (byte)(SettingFlag & ~FlagFirstEnterGame);
        }
    }

    public bool FirstStartLoadingOpen
    {
        get { return (FlagFirstStartLoading & SettingFlag) == FlagFirstStartLoading; }
        set
        {
            if (value)
                SettingFlag = (byte)(SettingFlag | FlagFirstStartLoading);
            else
                SettingFlag = (byte)(SettingFlag & ~FlagFirstStartLoading);
        }
    }

    public bool IsShowAds
    {
        get { return (m_IsShowAds & SettingFlag) == m_IsShowAds; }
        set
        {
            if (value)
                SettingFlag = (byte)(SettingFlag | m_IsShowAds);
            else
                SettingFlag = (byte)(SettingFlag & ~m_IsShowAds);
        }
    }

    public DateTime LastOffLineTime
    {
        get { return _LastOffLineTime; }
        set { _LastOffLineTime = value; }
    }

    public int IMapLevel
    {
        get { return iMapLevel; }
        set
        {
            int maxLevel = Excel_Conf.GetConfigIntValue(Excel_Conf.RoadMax);
            // Only the upper bound is enforced; with RoadMax 50, assigning 60 stores 50.
            // ChangeLevel fires even when the stored value does not change.
            iMapLevel = Math.Min(value, maxLevel);
            EventManager.Trigger("ChangeLevel");
        }
    }

    public int IMatchMapLevel
    {
        get { return iMatchMapLevel; }
        set
        {
            int maxLevel = Excel_Conf.GetConfigIntValue(Excel_Conf.matchRoadMax);
            // Capped at matchRoadMax but not below, which is why InitData can repair a stored 0
            // through this setter.
            iMatchMapLevel = Math.Min(value, maxLevel);
            EventManager.Trigger("ChangeMatchMapLevel");
        }
    }

    public void ChangeMapLevelComplete()
    {
    }

    public void ChangeAdvScore(int score, Action onAdColse)
    {
        // Below ShowAdvLevel, in test mode or with the IsShowAds bit set, the score is not
        // accumulated at all.
        if (IMapLevel < GameDefine.ShowAdvLevel || GameInit.g_Init.isTest || IsShowAds)
        {
            onAdColse();
            return;
        }
        AdvScore += score;
        // Example: scores 4, 4, 4 give 4, then 8, then 12, which shows one ad and resets the total
        // to 0, dropping the extra 2.
        if (AdvScore >= 10)
        {
            AdvScore = 0;
            // Here the callback is handed to the ad instead of being called; on every path
            // onAdColse is either called directly or passed on.
            ThirdPartMgr.GetInstance().ShowInterstitialAd(onAdColse);
        }
        else
        {
            onAdColse();
        }
    }

    public bool JudgeAdCoinIsFull(int consumeAdCoin)
    {
        // True when the balance covers the cost; callers test this before ConsumeAdCoin, which
        // otherwise clamps.
        Debug.Log("AdCoin=" + iAdCoin + "--consumeDB=" + consumeAdCoin);
        return iAdCoin >= consumeAdCoin;
    }

    public void ChangeAdCoin(int adCoin)
    {
        iAdCoin += adCoin;
        EventManager.Trigger("RefreshAdCoinText");
    }

    public void ConsumeAdCoin(int consumeAdCoin)
    {
        iAdCoin -= consumeAdCoin;
        // Overspending floors at zero; 5 minus 8 leaves 0, not -3.
        if (iAdCoin <= 0)
        {
            iAdCoin = 0;
        }
        EventManager.Trigger("RefreshAdCoinText");
    }

    public bool JudgeDaiBiIsFull(decimal consumeDaiBi)
    {
        Debug.Log("ownDaiBi=" + iOwnDaiBi + "--consumeDB=" + consumeDaiBi);
        return iOwnDaiBi >= consumeDaiBi;
    }

    public void ChangeDaiBi(decimal daibi)
    {
    }

    public void ConsumeDaiBi(decimal consumeDaiBi)
    {
        // Same floor as the other spend methods, but no event is raised here.
        iOwnDaiBi -= consumeDaiBi;
        if (iOwnDaiBi <= 0)
        {
            iOwnDaiBi = 0;
        }
    }

    public bool JudgeDiamondIsFull(int consumeDiamond)
    {
        return iOwnDiamond >= consumeDiamond;
    }

    public void ChangeDiamond(int diamond)
    {
        int oldDiamond = iOwnDiamond;
        iOwnDiamond += diamond;
        // The server receives the new total, while the event carries the old total and the delta.
        ServerMgr.GetInstance().SendServerDiamond(iOwnDiamond);
        EventManager.Trigger<int, int>("RefreshDiamondText", oldDiamond, diamond);
    }

    public void ConsumeDiamond(int consumeDiamond)
    {
        int oldDiamond = iOwnDiamond;
        iOwnDiamond -= consumeDiamond;
        if (iOwnDiamond <= 0)
        {
            iOwnDiamond = 0;
        }
        ServerMgr.GetInstance().SendServerDiamond(iOwnDiamond);
        // The event delta is the requested amount even after clamping: with 5 owned, consuming 8
        // leaves 0 and reports -8.
        EventManager.Trigger<int, int>("RefreshDiamondText", oldDiamond, -consumeDiamond);
    }

    public bool JudgeMoneyIsFull(decimal consumeMoney)
    {
        return nOwnMoney >= consumeMoney;
    }

    public void ChangeMoney(decimal addMoney)
    {
        // Already at the cap, a gain does nothing and raises no event.
        if (nOwnMoney >= decimal.MaxValue)
        {
            return;
        }
        decimal oldMoney = nOwnMoney;
        // addValue starts as the headroom. When the gain exceeds it, the balance hits the cap and
        // the event reports only the headroom; for example, MaxValue-5 plus 10 reports 5.
        decimal addValue = decimal.MaxValue - nOwnMoney;
        if (addValue < addMoney)
        {
            nOwnMoney = decimal.MaxValue;
        }
        else
        {
            addValue = addMoney;
            nOwnMoney += addMoney;
        }
        long nowTicks = DateTime.Now.Ticks;
        // Integer division truncates, so "> 2" needs at least 3 whole seconds; 2.9 s truncates to
        // 2 and skips the refresh while the balance is still updated.
        long passSeconds = (nowTicks - _RankScoreTime) / TimeSpan.TicksPerSecond;
        if (passSeconds > 2)
        {
            _RankScoreTime = DateTime.Now.Ticks;
            EventManager.Trigger<decimal, decimal>("RefreshOwnMoneyText", oldMoney, addValue);
        }
    }

    public void ConsumeMoney(decimal consumeMoney)
    {
        decimal oldMoney = nOwnMoney;
        nOwnMoney -= consumeMoney;
        if (nOwnMoney <= 0)
        {
            nOwnMoney = 0;
        }
        // Unlike ChangeMoney, every spend raises the event at once, with no throttle.
        EventManager.Trigger<decimal, decimal>("RefreshOwnMoneyText", oldMoney, -consumeMoney);
    }

    public void InitData()
    {
        if (iGuideId == GuideEnum.Guide01)
        {
            curItemCarId[0] = 1;
        }
        GuideMgr.Inst.InitGuide(iGuideId);
        // A stored match level of 0 is corrected to 1 through the setter, which also raises
        // ChangeMatchMapLevel.
        if (IMatchMapLevel == 0)
        {
            IMatchMapLevel = 1;
        }
    }

    public void SaveData()
    {
        // Stores the whole object in one call, so any field change is lost unless SaveData runs
        // afterwards.
        Tools.StorageTool.SaveClassToLocal<PlayerData>(this);
    }
}
