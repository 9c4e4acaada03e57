/*
 * Runs the seven-day sign-in page. registerCompents binds the labels and buttons and attaches a
 * SignInItem to each of the seven cells, filled from the days-login table. A plain sign-in or a
 * rewarded-ad double both go through ThirdPartNotifacation.ReportTurnSign, and a response
 * containing "success" leads to GetReward. GetReward sets the shared IsSignIn flag, advances
 * signInDays through updateSignInData and pays the money or diamond reward. CheckState derives
 * canSignIn and the current day's row from IsSignIn and signInDays, and RefreshUI pushes that
 * state into every cell.
 */
using DG.Tweening;
using Game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>     签到     /// </summary>
public class UISignIn : UIPage
{
    private bool canSignIn;
    private List<daysloginDesc> datas;
    private daysloginDesc curDayData;
    private List<SignInItem> items = new List<SignInItem>();

    private Button signInButton;   //直接签到按钮    
    private Button doubleButton;//双倍按钮
    private Button CloseBtn;
    private Text m_ReceivedText;
    private Text m_ReceivedText1;

    /// <summary>
    /// Chooses in GetReward between reward and multiple_reward. OnSigninClick clears it and
    /// OnVideoClick sets it before the server call.
    /// </summary>
    private bool isDoubleReward = false;

    #region 系统函数
    public UISignIn()
       : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UISignIn";
        topmode = UITopMode.AddTop;
        alphaBackground = UIAlphaBackground.DoAlpha;
    }
    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registerCompents();
        EventManager.Add("RefreshSignState", RefreshSignState);
    }

    /// <summary>
    /// Event handler for "RefreshSignState". It shows the sign and double buttons only while not
    /// yet signed in, and the received texts only after signing in.
    /// </summary>
    private void RefreshSignState()
    {
        var state = SignInMgr.GetInstance().IsSignIn;
        signInButton.gameObject.SetActive(!state);
        doubleButton.gameObject.SetActive(!state && LoadingMgr.Inst.IsShowVideoBtn);
        this.m_ReceivedText.gameObject.gameObject.SetActive(state);
        this.m_ReceivedText1.gameObject.gameObject.SetActive(state);
    }
    private void registerCompents()
    {
        this.RegistCompent<Text>("Content/TitleLabel").SetText("loginSignIn");
        this.RegistCompent<Text>("Content/signInButton/txt").SetText("Login");
        this.RegistCompent<Text>("Content/doubleButton/txt").SetText("DoubleReward");

        this.m_ReceivedText = this.RegistCompent<Text>("Content/received1");
        m_ReceivedText.SetText("SignDesc1");
        this.m_ReceivedText1 = this.RegistCompent<Text>("Content/received2");
        m_ReceivedText1.SetText("SignDesc2");

        CloseBtn = RegistBtnAndClick("Content/CloseBtn", OnCloseClick);

        signInButton = RegistBtnAndClick("Content/signInButton", OnSigninClick);
        doubleButton = RegistBtnAndClick("Content/doubleButton", OnVideoClick);

        var state = SignInMgr.GetInstance().IsSignIn;
        this.doubleButton.gameObject.SetActive(false);
        this.m_ReceivedText.gameObject.gameObject.SetActive(state);
        this.m_ReceivedText1.gameObject.gameObject.SetActive(state);

        if (state)
        {
            this.signInButton.gameObject.SetActive(false);
        }
        else
        {
            this.signInButton.gameObject.SetActive(true);
            this.doubleButton.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
        }


        this.datas = TableMgr.GetInstance().GetdaysloginDescList();
        // Assumes the table has at least seven rows, one per cell Item1 to Item7. Init relies on
        // the component's Awake having already run inside AddComponent, which Unity does for an
        // active object.
        for (int i = 1; i <= 7; i++)
        {
            SignInItem item = this.transform.Find(string.Format("Content/panel/Item{0}", i)).gameObject.AddComponent<SignInItem>();
            item.Init(datas[i - 1]);
            items.Add(item);
        }
    }
    /// <summary>
    /// Stops before any server call when there is no network or no login data. Otherwise both
    /// buttons are disabled while the request is in flight.
    /// </summary>
    private void OnSigninClick(string obj)
    {
        if (ThirdPartTTAds.IsNetWorkAvail() == false)
        {
            TipsMgr.GetInstance().ShowTips("NotNetwork");
            return;
        }
        if (ServerMgr.GetInstance().LoginData == null)
        {
            TipsMgr.GetInstance().ShowTips("SignInDefeated");
            return;
        }

        isDoubleReward = false;

        SetButtonState(false);
        ThirdPartNotifacation.ReportTurnSign(true, SuccessCallback, ErrorCallBack);
    }

    private void SetButtonState(bool isInteractable)
    {
        this.signInButton.interactable = isInteractable;
        this.doubleButton.interactable = isInteractable;
    }
    /// <summary>
    /// Failure re-enables both buttons so the player can retry.
    /// </summary>
    private void ErrorCallBack(string obj)
    {
        Debugger.Log("ErrorCallBack  error=" + obj);
        SetButtonState(true);
    }
    private void SuccessCallback(string www)
    {
        Debugger.Log("SignCallBack =" + www);
        // Any response without "success" grants nothing.
        if (www.Contains("success"))
        {
            GetReward();
        }
    }

    /// <summary>
    /// The close button stays disabled until the "MoneyEffectPlayComplete" event re-enables it.
    /// </summary>
    private void GetReward()
    {
        InteractableButton(false);
        int reward;
        string day = "第{0}天签到";
        if (isDoubleReward)
        {
            if (Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.sign_video_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频",  "签到翻倍", "签到界面",0);
            }
            reward = curDayData.multiple_reward;
            ThirdPartAppLogEventTool.SendActivity("签到奖励", "钻石翻倍奖励", string.Format(day, curDayData.day));
        }
        else
        {
            reward = curDayData.reward;
            ThirdPartAppLogEventTool.SendActivity("签到奖励", "钻石奖励", string.Format(day, curDayData.day));
        }

        //签到完成
        SignInMgr.GetInstance().IsSignIn = true;

        // type is read before updateSignInData, because that call runs CheckState, which reassigns
        // curDayData to the next day's row. The reward was chosen above for the same reason.
        int type = curDayData.type;
        updateSignInData();

        //给奖励 
        if (type == 1)
        {
            Global.gPlayerData.ChangeMoney(reward);
            MoneyEffectMgr.GetInstance().ShowMoneyEffect(GetCurrency().MoneyTrans.position, MoneyType.Money);
        }
        else
        {
            MoneyEffectMgr.GetInstance().ShowMoneyEffect(GetCurrency().DiamondTrans.position, MoneyType.Diamond);
            Global.gPlayerData.ChangeDiamond(reward);

            ThirdPartAppLogEventTool.SendGetCoins("钻石",  "签到翻倍奖励", reward,Global.gPlayerData.iOwnDiamond);
        }
    }

    private void OnVideoClick(string obj)
    {
        if (ThirdPartTTAds.IsNetWorkAvail() == false)
        {
            TipsMgr.GetInstance().ShowTips("NotNetwork");
            return;
        }
        if (ServerMgr.GetInstance().LoginData == null)
        {
            TipsMgr.GetInstance().ShowTips("SignInDefeated");
            return;
        }

        // Path for the double reward: the rewarded ad runs first, and only its success callback
        // sends the sign report.
        isDoubleReward = true;

        SetButtonState(false);
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "签到翻倍", "签到界面",0);
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
        
        
    }
    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频",  "签到翻倍", "签到界面",0);
    }

    /// <summary>
    /// A failed ad re-enables the close, sign and double buttons.
    /// </summary>
    void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            ThirdPartNotifacation.ReportTurnSign(true, SuccessCallback, ErrorCallBack);
        }
        else
        {
            InteractableButton(true);

            SetButtonState(true);
            Debugger.Log("观看免费领取加速视频失败");
        }
    }
    /// <summary>  关闭按钮　/// </summary>
    void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UISignIn>();
    }

    public override void Active()
    {
        base.Active();
        InteractableButton(true);
        RefreshUI();

        // The handler is added on every Active and removed once per Hide.
        EventManager.Add("MoneyEffectPlayComplete", MoneyEffectPlayComplete);
    }

    private void MoneyEffectPlayComplete()
    {
        InteractableButton(true);
    }

    private void InteractableButton(bool isInter)
    {
        this.CloseBtn.interactable= isInter;
    }

    public override void Hide()
    {
        base.Hide();
        // The coroutine runs on LoadingMgr.Inst and drops the handler at the end of the frame, not
        // immediately.
        LoadingMgr.Inst.StartCoroutine(DelayRemoveEvent());
    }

    IEnumerator DelayRemoveEvent()
    {
        yield return new WaitForEndOfFrame();
        EventManager.Remove("MoneyEffectPlayComplete", MoneyEffectPlayComplete);
    }
    void RefreshUI()
    {
        CheckState();

        for (int i = 1; i <= 7; i++)
        {
            items[i - 1].Refresh(canSignIn);
        }
    }
    private void updateSignInData()
    {
        // Example: signInDays 3 becomes 4, signInTime is set to now, and the cells are redrawn.
        Global.gPlayerData.signInDays++;
        Global.gPlayerData.signInTime = System.DateTime.Now;
        EventManager.Trigger("RefreshLoginRedPoint");
        RefreshUI();
        CarModelMgr.GetInstance().JudgeOpenCarModel(CarModelOpenType.Type01);
    }

    /// <summary>
    /// Example: IsSignIn false with signInDays 7 wraps signInDays to 0, so day 1 is offered again.
    /// IsSignIn true with 0 days forces signInDays to 1.
    /// </summary>
    void CheckState()
    {
        canSignIn = !SignInMgr.GetInstance().IsSignIn;

        if (Global.gPlayerData.signInDays >= 7 && canSignIn)
        {
            Global.gPlayerData.signInDays = 0;
        }
        if (SignInMgr.GetInstance().IsSignIn && Global.gPlayerData.signInDays <= 0)
        {
            Global.gPlayerData.signInDays = 1;
        }
        // Clamps to the last row: with 7 rows, signInDays 6 or more picks datas[6], and smaller
        // counts index the row of the next day to sign.
        if (Global.gPlayerData.signInDays >= datas.Count - 1)
        {
            curDayData = datas[datas.Count - 1];
        }
        else
        {
            curDayData = datas[Global.gPlayerData.signInDays];
        }

        if (GameDefine.isNetAvail)
        {
            signInButton.gameObject.SetActive(canSignIn);
            doubleButton.gameObject.SetActive(canSignIn && LoadingMgr.Inst.IsShowVideoBtn);
            this.m_ReceivedText.gameObject.gameObject.SetActive(!canSignIn);
            this.m_ReceivedText1.gameObject.gameObject.SetActive(!canSignIn);
        }
        else
        {
            RefreshSignState();
        }

        // After either branch, the first received text follows IsSignIn directly.
        m_ReceivedText.gameObject.SetActive(SignInMgr.GetInstance().IsSignIn);
    }

    bool IsSameDay()
    {
        // Compares only the month and day of signInTime with the local clock.
        if (Global.gPlayerData.signInTime.Month == System.DateTime.Now.Month && Global.gPlayerData.signInTime.Day == System.DateTime.Now.Day)
        {
            return true;
        }
        return false;
    }
    #endregion
}
