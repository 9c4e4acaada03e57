/*
 * Result page shown after a normal-mode race. Refresh reads the win or loss flag from m_data and
 * computes the diamond reward; on a win it also advances the map level and sets up the buttons.
 * Active subscribes to "MoneyEffectPlayComplete". On a win, either the reward button or a
 * successful rewarded video grants diamonds and plays the money effect, and that event's handler
 * closes the page through CloseBeForFun. On a loss, the reward button closes the page directly.
 * Hide removes the subscription one frame later.
 */
using System.Collections;
using Game;
using UnityEngine;
using UnityEngine.UI;

public class UIEndFight : UIPage
{
    private Text m_TitleText;
    private Button m_BackBtn;
    private Text m_LevelText;
    private Text m_MoneyText;
    private Text m_RewardText;
    private Text m_DoubleText;
    private Image m_RewardImg;
    private Button m_VideoBtn;
    private GameObject m_AssistantImageObj;

    /// <summary>
    /// Reward for the current result, set in Refresh and possibly raised by the car model buff.
    /// Both payout paths truncate it to an int.
    /// </summary>
    private decimal curMoney;
    /// <summary>
    /// Level captured in Refresh before a win increments it; used only as the level value in ad log
    /// events.
    /// </summary>
    private int m_CurLevel;

    public UIEndFight() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/EndFight";
        topmode = UITopMode.AddTop;
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }

    private void registerCompents()
    {
        m_TitleText = RegistCompent<Text>("Content/TitleText");
        m_LevelText = RegistCompent<Text>("Content/LevelText");
        m_MoneyText = RegistCompent<Text>("Content/DiamondGroup/MoneyText");
        m_RewardText = RegistCompent<Text>("Content/Group_V/RewardBtn/Text");
        m_DoubleText = RegistCompent<Text>("Content/Group_V/DoubleBtn/Text");
        RegistCompent<Text>("Content/Desc").SetText("CarGood");
        m_RewardImg = RegistCompent<Image>("Content/DiamondGroup");

        m_BackBtn = RegistBtnAndClick("Content/Group_V/RewardBtn", OnBackClick);
        m_VideoBtn = RegistBtnAndClick("Content/Group_V/DoubleBtn", OnVideoBtnClick);

        m_AssistantImageObj = RegistCompent<Transform>("Content/assistantImage").gameObject;
        RegistCompent<Text>("Content/assistantImage/text").SetText("CarModelAssistant");
    }

    private void OnVideoBtnClick(string obj)
    {
        // Both buttons are disabled while the ad runs. The failure branch of RewardResut turns
        // them back on.
        InteractableButton(false);
        //双倍奖励
        var level = RaceMgr.Inst.GetMapLevel() - 1;
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "普通模式关卡结算", "普通模式结算界面", m_CurLevel);
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
    }

    //开始申请视频
    private void StartLoadCallBack()
    {
        //申请成功
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "普通模式关卡结算", "普通模式结算界面", m_CurLevel);
    }

    //播放完成
    private void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            if (Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitWatchVideoWinCSJ();
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "普通模式关卡结算", "普通模式结算界面", m_CurLevel);
            }
            //双倍钻石奖励
            var reMoney = Util.Str2Int(TableMgr.GetInstance().GetConfDesc(Excel_Conf.end_video_num).Value);
            // The video payout multiplies the truncated reward by the configured end_video_num
            // value. For example, a reward of 12.6 truncates to 12, and with a config value of 3
            // that grants 36. The buttons stay disabled, so the plain reward cannot also be
            // claimed.
            var totalMoney=decimal.ToInt32(curMoney)*reMoney;
            Global.gPlayerData.ChangeDiamond(totalMoney);
            ThirdPartAppLogEventTool.SendGetCoins("钻石", "普通模式结算视频翻倍", totalMoney,
                Global.gPlayerData.iOwnDiamond);
            // The page closes when this effect raises MoneyEffectPlayComplete, which Active routes
            // to CloseBeForFun.
            MoneyEffectMgr.GetInstance().ShowMoneyEffect(GetCurrency().DiamondTrans.position, MoneyType.Diamond);
        }
        else
        {
            InteractableButton(true);
            Debugger.Log("观看领取双倍奖励视频失败");
        }
    }
    
    private void CloseBeForFun()
    {
        PageMgr.ShowPage<UIGameMain>();
        //关闭界面
        ShowUIAppraise();
        // The close is delayed 0.2 s by a coroutine run on LoadingMgr.Inst rather than on this
        // page.
        LoadingMgr.Inst.StartCoroutine(DelayTimeClose());
    }

    private IEnumerator DelayTimeClose()
    {
        yield return new WaitForSeconds(0.2f);
        //关闭界面
        PageMgr.ClosePage<UIEndFight>();
    }

    private void OnBackClick(string obj)
    {
        InteractableButton(false);
        CameraMgr.Inst.ChangeUIState();
        // m_data must be a boxed bool, true for a win and false for a loss; any other type throws
        // InvalidCastException on this cast.
        var isSuccess = (bool) m_data;
        if (isSuccess) //胜利
        {
            // decimal.ToInt32 truncates toward zero, so 15.75 pays 15.
            var money=decimal.ToInt32(curMoney);
            Global.gPlayerData.ChangeDiamond(money);
            MoneyEffectMgr.GetInstance().ShowMoneyEffect(GetCurrency().DiamondTrans.position, MoneyType.Diamond);
            ThirdPartAppLogEventTool.SendGetCoins("钻石", "普通模式结算",money,Global.gPlayerData.iOwnDiamond);
        }
        else
        {
            CloseBeForFun();
        }
    }

    private void ShowUIAppraise()
    {
        if (Global.gPlayerData.isAppraise)
        {
            return;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        PageMgr.ClosePage<UIProgress>();
        var isSuccess = (bool) m_data;
        m_LevelText.SetText("Level", RaceMgr.Inst.GetMapLevel().ToString());
        // The reward is reloaded from RaceMgr on every Refresh, so the buff below is applied to a
        // fresh value each time.
        curMoney = (decimal) RaceMgr.Inst.GetLevelDiamondsReward();
        m_RewardText.SetText("GetReward");
        m_MoneyText.gameObject.SetActive(true);
        m_RewardImg.gameObject.SetActive(true);
        m_AssistantImageObj.SetActive(false);

        // Read before SetMapLevel, so it holds the level just played, which is the same level
        // shown in the level text.
        m_CurLevel = RaceMgr.Inst.GetMapLevel();
        if (isSuccess)
        {
            var addData = CarModelMgr.GetInstance().GetCarModelAddBuffByType(CarModelAttributeType.Type04);
            m_AssistantImageObj.SetActive(addData > 0);
            m_TitleText.SetText("ChallengeSucceed");
            m_VideoBtn.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
            // The level advances and is sent to the server as soon as the win page refreshes,
            // before any reward is claimed.
            RaceMgr.Inst.SetMapLevel(RaceMgr.Inst.GetMapLevel() + 1);
            ServerMgr.GetInstance().SendServerMapLevel();
            if (addData > 0)
            {
                // The buff is added as a fraction: an addData of 0.2 on a reward of 10 gives 12.
                curMoney = curMoney * (1 + (decimal)addData);
            }
            m_DoubleText.SetText("threeReceive");
            m_MoneyText.FormatCoin(curMoney);
            // Prefixes the text that FormatCoin just wrote, for example "x 12".
            m_MoneyText.text = "x " + m_MoneyText.text;
        }
        else
        {
            m_RewardText.SetText("BackMainUI");
            m_MoneyText.gameObject.SetActive(false);
            m_RewardImg.gameObject.SetActive(false);
            m_VideoBtn.gameObject.SetActive(false);
            m_TitleText.SetText("ChallengeFail");
        }
    }

    //显示界面
    public override void Active()
    {
        base.Active();
        var isSuccess = (bool) m_data;
        if (!isSuccess)
        {
            UIRoot.Instance.EnableEventSystem(true);
            UIRoot.Instance.EnableUICamera(true);
        }
        else
        {
            // On a win, UIGameMain stops refreshing its cached data while this page is up; Hide
            // sets the flag back to true.
            UIGameMain.Instance.IsCanRefreshCacheData = false;
        }
        EventManager.Add("MoneyEffectPlayComplete", MoneyEffectPlayComplete);
        InteractableButton(true);
    }

    private void MoneyEffectPlayComplete()
    {
        CloseBeForFun();
    }

    public override void Hide()
    {
        base.Hide();
        UIGameMain.Instance.IsCanRefreshCacheData = true;
        LoadingMgr.Inst.StartCoroutine(DelayRemoveEvent());
    }

    private IEnumerator DelayRemoveEvent()
    {
        // Removal waits until the end of the frame after Hide rather than running inside Hide
        // itself.
        yield return new WaitForEndOfFrame();
        EventManager.Remove("MoneyEffectPlayComplete", MoneyEffectPlayComplete);
    }


    /// <summary>
    /// Both buttons are always toggled together.
    /// </summary>
    private void InteractableButton(bool isInter)
    {
        m_BackBtn.interactable = isInter;
        m_VideoBtn.interactable = isInter;
    }
}
