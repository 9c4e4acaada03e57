/*
 * Two reward popups. UIGetMoney shows an amount passed in as page data; either of its two buttons
 * closes the page, resets all cars and adds that amount to the player's money. UIGetTicket sells
 * one endless-mode entry for a configured diamond price or for a rewarded video. Both routes end
 * in GetReward, which raises the entry count up to a configured cap, raises a refresh event and
 * closes the page. Widgets are found by path and wired once in Awake.
 */
using Tools;
using UnityEngine.UI;

public class UIGetMoney : UIPage
{
    private Text m_NumText;

    public UIGetMoney() : base(UIType.PopUp, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIGetMoney";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(UnityEngine.GameObject go)
    {
        base.Awake(go);
        registCompents();
    }

    private void registCompents()
    {
        RegistCompent<Text>("Content/TitleLabel").SetText("videoReward");
        RegistCompent<Text>("Content/DiamondBtn/txt1").SetText("GetReward");
        // The close button and the reward button share one handler, so closing the popup grants
        // the same money as taking the reward.
        RegistBtnAndClick("Content/ClosBtn", OnCloseClick);
        RegistBtnAndClick("Content/DiamondBtn", OnCloseClick);
        m_NumText = RegistCompent<Text>("Content/num");
    }

    private void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UIGetMoney>();
        CarMgr.GetInstance().ResetAllCar();
        // m_data must hold a boxed decimal: unboxing throws InvalidCastException for any other
        // boxed type, even an int, and NullReferenceException for null.
        Global.gPlayerData.ChangeMoney((decimal)m_data);
    }

    public override void Refresh()
    {
        base.Refresh();
        // The amount shown here comes from the same m_data that OnCloseClick later adds, with the
        // same decimal requirement.
        decimal money = (decimal)m_data;
        m_NumText.FormatCoin(money);
    }

    public override void Active()
    {
        base.Active();
    }

    public override void Hide()
    {
        base.Hide();
    }
}

public class UIGetTicket : UIPage
{
    private Button m_CloseBtn;
    private Button m_DiamondBtn;
    private Button m_VideoBtn;
    private Text m_DiamondText;
    private int consumeDiamondNum;
    public UIGetTicket() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIGetTicket";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(UnityEngine.GameObject go)
    {
        base.Awake(go);
        // The price is read before registCompent, which writes it into the buy button label.
        consumeDiamondNum = Excel_Conf.GetConfigIntValue(Excel_Conf.endlessTichetPrice);
        registCompent();
    }

    private void registCompent()
    {
        RegistCompent<Text>("Content/TitleText").SetText("getTichet");
        RegistCompent<Text>("Content/VideoBtn/txt1").SetText("freeGet");
        RegistCompent<Text>("Content/desc").SetText("getTicketDesc");
        m_CloseBtn = RegistBtnAndClick("Content/ClosBtn", OnCloseBtn);
        m_DiamondBtn = RegistBtnAndClick("Content/buyBtn", OnDiamondBtn);
        m_VideoBtn = RegistBtnAndClick("Content/VideoBtn", OnVideoBtn);
        // Whether the video button shows is decided once, here, and is not checked again in
        // Refresh or Active.
        m_VideoBtn.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
        m_DiamondText = RegistCompent<Text>("Content/buyBtn/Text");
        m_DiamondText.text = consumeDiamondNum.ToString();
    }

    private void OnVideoBtn(string obj)
    {
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "无尽模式入场券", "入场券界面");
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
    }

    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "无尽模式入场券", "入场券界面");
    }

    /// <summary>
    /// The ad service calls this with the outcome. Only a successful view grants the ticket, and
    /// the analytics events are sent only for the China area.
    /// </summary>
    private void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            GetReward();
            if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.endless_tichet_video_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "无尽模式入场券", "入场券界面");
            }
        }
        else
        {
            Debugger.Log("播放购买无尽次数视频失败");
        }
    }
    private void OnDiamondBtn(string obj)
    {
        // A true result from JudgeDiamondIsFull for the price counts as enough diamonds. The price
        // is taken before GetReward, so the cost event reports the balance left after the
        // deduction.
        if (Global.gPlayerData.JudgeDiamondIsFull(consumeDiamondNum))
        {
            if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.buy_endless_tichet);
            }
            Global.gPlayerData.ConsumeDiamond(consumeDiamondNum);
            GetReward();
            TipsMgr.GetInstance().ShowTips("BuySucessed");
            ThirdPartAppLogEventTool.SendCostCoins("钻石", "无尽入场券", consumeDiamondNum, Global.gPlayerData.iOwnDiamond);
        }
        else
        {
            TipsMgr.GetInstance().ShowTips("DiamondUnEnoug");
        }
    }
    private void GetReward()
    {
        // The count rises only while it is below the configured cap. With a cap of 3 and a count
        // of 3, it stays at 3 and no server update is sent, yet the event still fires and the page
        // still closes.
        if (Global.gPlayerData.iCurEndlessNum < Excel_Conf.GetConfigIntValue(Excel_Conf.endlessNums))
        {
            Global.gPlayerData.iCurEndlessNum++;
            ServerMgr.GetInstance().SendServerDistanceRaceNum();
        }
        EventManager.Trigger("RefreshEndlessNum");
        PageMgr.ClosePage<UIGetTicket>();
    }

    private void OnCloseBtn(string obj)
    {
        PageMgr.ClosePage<UIGetTicket>();
    }
    public override void Refresh()
    {
        base.Refresh();
    }

    public override void Active()
    {
        base.Active();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
