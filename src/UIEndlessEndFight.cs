/*
 * Result page shown after an endless-mode run. Refresh reads coin, diamond and ad coin earnings
 * from SceneObjMgr.PlayerEarningCache, applies the car model coin buff, records a new best
 * distance and chooses which buttons to show. Active counts down the remaining endless runs and
 * reports the count to the server. The reward button grants each earning once, while a successful
 * rewarded video grants each one doubled. Both paths flush the player cache, then close the page
 * and show the main page.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

public class UIEndlessEndFight : UIPage
{
    private Text m_TitleText;
    private Text m_LengthText;

    private Text m_YouGetText;
    private Text m_DiamondNumsText;
    private Text m_GoldNumsText;
    private Text m_RewardBtnText;
    private Text m_DoubleBtnText;
    private Text m_GetNewCarText;
    private Text m_DBFNunsText;

    private Transform m_historyIconTrans;

    private Button m_GetButton;
    private Button m_VideoButton;
    private Button m_OkButton;

    private GameObject m_AssistantImageObj;

    /// <summary>
    /// Decimal because the buff can make the coin amount fractional.
    /// </summary>
    private decimal coin;
    private int diamond;
    private int adCoin;

    public UIEndlessEndFight() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/EndlessEndFight";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registCompent();
    }

    private void registCompent()
    {
        m_TitleText = RegistCompent<Text>("Content/TitleText");
        m_TitleText.SetText("finishChallenge");
        m_LengthText = RegistCompent<Text>("Content/LengthText");

        m_YouGetText = RegistCompent<Text>("Content/youGet");
        m_YouGetText.SetText("youGet");
        m_DiamondNumsText = RegistCompent<Text>("Content/DiamondNuns");
        m_GoldNumsText = RegistCompent<Text>("Content/GoldNuns");
        m_RewardBtnText = RegistCompent<Text>("Content/Group_V/RewardBtn/Text");
        m_RewardBtnText.SetText("GetReward");
        m_DoubleBtnText = RegistCompent<Text>("Content/Group_V/DoubleBtn/Text");
        m_DoubleBtnText.SetText("DoubleReward");
        m_GetNewCarText = RegistCompent<Text>("Content/GetNewCarText");
        m_GetNewCarText.SetText("CarLength");
        m_DBFNunsText = RegistCompent<Text>("Content/DBFNuns");

        m_historyIconTrans = RegistCompent<Transform>("Content/Image");
        m_GetButton = RegistBtnAndClick("Content/Group_V/RewardBtn", OnRewardBtn);
        m_VideoButton = RegistBtnAndClick("Content/Group_V/DoubleBtn", OnVideoBtn);
        m_OkButton = RegistBtnAndClick("Content/Group_V/OKBtn", CloseView);
        RegistCompent<Text>("Content/Group_V/OKBtn/Text").SetText("Confirm");

        m_AssistantImageObj = RegistCompent<Transform>("Content/assistantImage").gameObject;
        RegistCompent<Text>("Content/assistantImage/text").SetText("CarModelAssistant");
    }

    private void OnVideoBtn(string obj)
    {
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "无尽模式关卡结算", "无尽模式结算界面", 0);
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
    }

    //开始申请视频
    private void StartLoadCallBack()
    {
        //申请成功
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "无尽模式关卡结算", "无尽模式结算界面", 0);
    }

    //播放完成
    private void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            ThirdPartAppLogEventTool.SendAdShow("激励视频", "无尽模式关卡结算", "无尽模式结算界面", 0);
            if (coin > 0)
            {
                // Only positive earnings are granted, each one doubled. For example, 150 coins and
                // 3 diamonds become 300 coins and 6 diamonds.
                Global.gPlayerData.ChangeMoney(coin * 2);
            }

            //获取钻石获奖奖励
            if (diamond > 0)
            {
                Global.gPlayerData.ChangeDiamond(diamond * 2);
                ThirdPartAppLogEventTool.SendGetCoins("钻石", "无尽模式结算观看激励视频", diamond * 2,
                    Global.gPlayerData.iOwnDiamond);
            }

            if (adCoin > 0)
            {
                Global.gPlayerData.ChangeAdCoin(adCoin * 2);
            }

            // After granting, both payout paths flush the player cache and close the page.
            SceneObjMgr.FlushPlayerCache();
            CloseView();
        }
        else
        {
            // On failure nothing is granted and the page stays open, so the reward button can
            // still be used.
            Debugger.Log("播放购买无尽次数视频失败");
        }
    }

    private void OnRewardBtn(string obj)
    {
        if (coin > 0)
        {
            Global.gPlayerData.ChangeMoney(coin);
        }

        if (diamond > 0)
        {
            Global.gPlayerData.ChangeDiamond(diamond);
            ThirdPartAppLogEventTool.SendGetCoins("钻石", "无尽模式结算", diamond, Global.gPlayerData.iOwnDiamond);
        }

        if (adCoin > 0)
        {
            Global.gPlayerData.ChangeAdCoin(adCoin);
        }

        SceneObjMgr.FlushPlayerCache();
        CloseView();
    }

    /// <summary>
    /// The optional string parameter lets this method serve both as the OK button's click handler
    /// and as a direct call.
    /// </summary>
    private void CloseView(string obj = null)
    {
        PageMgr.ClosePage<UIEndlessEndFight>();
        PageMgr.ShowPage<UIGameMain>();
    }

    public override void Refresh()
    {
        base.Refresh();
        RefreshData();
    }

    private void RefreshData()
    {
        // The Type03 buff scales coins only. For example, 0.5 on 200 coins gives 300; diamonds and
        // ad coins are not changed.
        var addData = CarModelMgr.GetInstance().GetCarModelAddBuffByType(CarModelAttributeType.Type03);
        m_AssistantImageObj.SetActive(addData > 0);
        coin = SceneObjMgr.PlayerEarningCache.Coin;
        if (addData > 0)
        {
            coin = coin * (1 + (decimal)addData);
        }
        diamond = SceneObjMgr.PlayerEarningCache.Diamond;
        adCoin = SceneObjMgr.PlayerEarningCache.AdCoin;
        var distance = CarMgr.GetInstance().GetCurRunLength();
        m_LengthText.FormatDistance(distance);
        var isCreateRecoder = false;
        // Only a strictly greater distance counts as a record, so equalling the best does not. A
        // record is stored locally, sent to the server and checked against the distance-based car
        // model unlock.
        if (distance > Global.gPlayerData.iMaxEndlessDistance)
        {
            isCreateRecoder = true;
            Global.gPlayerData.iMaxEndlessDistance = distance;
            //刷新服务器距离
            ServerMgr.GetInstance().SendServerDistanceMax();
            //提前打开无尽最远距离解锁模型
            CarModelMgr.GetInstance().JudgeOpenCarModel(CarModelOpenType.Type05);
        }

        // The record icon and the new-car text are mutually exclusive: a record shows the icon and
        // hides the text.
        m_historyIconTrans.gameObject.SetActive(isCreateRecoder);
        if (isCreateRecoder)
        {
            m_TitleText.SetText("NewRecord");
            m_GetNewCarText.gameObject.SetActive(false);
        }
        else
        {
            m_TitleText.SetText("finishChallenge");
            m_GetNewCarText.gameObject.SetActive(true);
        }
        m_DiamondNumsText.FormatCoin(diamond);
        m_GoldNumsText.FormatCoin(coin);
        m_DBFNunsText.text =adCoin.ToString();

        // If any earning is positive, the reward button and the video button are shown, the video
        // button only when allowed. A run that earned nothing shows just the OK button.
        if (coin > 0 || diamond > 0 || adCoin > 0)
        {
            m_GetButton.gameObject.SetActive(true);
            m_VideoButton.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
            m_OkButton.gameObject.SetActive(false);
        }
        else
        {
            m_GetButton.gameObject.SetActive(false);
            m_VideoButton.gameObject.SetActive(false);
            m_OkButton.gameObject.SetActive(true);
        }
    }

    //显示界面
    public override void Active()
    {
        base.Active();
        UIRoot.Instance.EnableEventSystem(true);
        UIRoot.Instance.EnableUICamera(true);
        // The remaining-run count never drops below zero, and the count is sent to the server on
        // every activation.
        if (Global.gPlayerData.iCurEndlessNum > 0)
        {
            Global.gPlayerData.iCurEndlessNum--;
        }
        ServerMgr.GetInstance().SendServerDistanceRaceNum();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
