/*
 * Runs the speed-up purchase page. Diamonds or a rewarded ad each add speedUpTime seconds through
 * ChangeSpeedUp, and the page then shows the remaining speed-up time. A slider shows that time
 * against a maximum of twelve grants, and a one-second repeating timer keyed "speedTimeKey" keeps
 * the text and slider in step until the time reaches zero or the page hides.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加速
/// </summary>
public class UISpeed : UIPage
{
    private Button m_CloseBtn;
    private Button m_DiamondBtn;
    private Button m_VideoBtn;
    private Text m_DiamondText;

    private int m_BuySpeedDiamond;

    private Slider m_Slider;

    private float m_MaxSpeedTime;
    /// <summary>
    /// Number of grants that fill the slider.
    /// </summary>
    public const int bucketCount = 12;

    private Text m_TimeText;

    int speedUpTime;

    public UISpeed()
    : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UISpeed";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }
    public override void Awake(GameObject go)
    {
        base.Awake(go);
        speedUpTime = Excel_Conf.GetConfigIntValue(Excel_Conf.SpeedUpTime);
        // Example: speedUpTime 600 gives a maximum of 7200, so 1800 remaining seconds put the
        // slider at 0.25.
        m_MaxSpeedTime = speedUpTime * bucketCount;

        m_BuySpeedDiamond = GameDefine.BuySpeedDiamond;
        registCompents();
    }
    void registCompents()
    {
        m_CloseBtn = RegistBtnAndClick("Content/ClosBtn", OnCloseClick);
        m_DiamondBtn = RegistBtnAndClick("Content/DiamondBtn", OnDiamondClick);
        m_VideoBtn = RegistBtnAndClick("Content/VideoBtn", OnVideoClick);
        this.m_VideoBtn.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);

        m_DiamondText = this.RegistCompent<Text>("Content/DiamondBtn/DiamondText");
        m_DiamondText.text = m_BuySpeedDiamond.ToString();
        this.RegistCompent<Text>("Content/TitleDescText").SetText("getSpeedUpTime");
        this.RegistCompent<Text>("Content/SpeedText").SetText("SpeedUp2");
        this.RegistCompent<Text>("Content/desc_text").SetText("speedUpDesc");

        m_TimeText = this.RegistCompent<Text>("Content/Slider/Text");
        m_Slider = this.RegistCompent<Slider>("Content/Slider");
        this.RegistCompent<Text>("Content/TitleText").SetText("speed");

        this.RegistCompent<Text>("Content/DiamondBtn/txt1").SetText("speed1", speedUpTime.ToString());
       
        this.RegistCompent<Text>("Content/VideoBtn/txt1").SetText("mianfei");
    }
    void OnVideoClick(string obj)
    {
        ThirdPartAppLogEventTool.SendAdRequest("激励视频",  "免费加速", "加速界面",0);
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
        
    }

    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频",  "免费加速", "加速界面",0);
    }

    /// <summary>
    /// Grants the time only on success, and the China-only analytics events fire after the grant.
    /// </summary>
    void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            UpdateReward();
            if (Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.free_speed_up_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频",  "免费加速", "加速界面",0);
            }
        }
        else
        {
            Debugger.Log("观看免费领取加速视频失败");
        }
    }

    void UpdateReward()
    {
        // Adds the configured seconds to the player data, then restarts the display and timer.
        Global.gPlayerData.ChangeSpeedUp(speedUpTime);
        RefreshTime();
    }
    void OnDiamondClick(string obj)
    {
        // Diamonds are consumed only when this check passes, and the grant follows the
        // consumption.
        var isEnough = Global.gPlayerData.JudgeDiamondIsFull(m_BuySpeedDiamond);
        if (isEnough)
        {
            Global.gPlayerData.ConsumeDiamond(m_BuySpeedDiamond);
            UpdateReward();
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.diamond_speedup);
            ThirdPartAppLogEventTool.SendCostCoins("钻石",  "2倍加速", m_BuySpeedDiamond, Global.gPlayerData.iOwnDiamond);
        }
        else
        {
            TipsMgr.GetInstance().ShowTips("DiamondUnEnoug");
        }
    }

    void RefreshTime()
    {
        m_TimeText.text = Util.ChageSecondsToMinutes((int)Global.gPlayerData.SpeedUpTime);
        // The timer is started only while time remains. At zero, the slider is just cleared.
        if (Global.gPlayerData.SpeedUpTime > 0)
        {
            m_Slider.value = Global.gPlayerData.SpeedUpTime / m_MaxSpeedTime;
            TimerMgr.Instance.AddTimerRepeat("speedTimeKey", 1f, UpdateTime);
        }
        else
        {
            m_Slider.value = 0;
        }
    }
    /// <summary>
    /// Reads the global SpeedUpTime each second without changing it. Once it reaches zero or below,
    /// the text is pinned to zero and the timer is destroyed.
    /// </summary>
    void UpdateTime()
    {
        m_TimeText.text = Util.ChageSecondsToMinutes((int)Global.gPlayerData.SpeedUpTime);
        m_Slider.value = Global.gPlayerData.SpeedUpTime / m_MaxSpeedTime;
        if (Global.gPlayerData.SpeedUpTime <= 0)
        {
            m_TimeText.text = Util.ChageSecondsToMinutes(0);
            TimerMgr.Instance.Destroy("speedTimeKey");
        }
    }
    void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UISpeed>();
    }
    public override void Refresh()
    {
        base.Refresh();
        RefreshTime();
    }

    public override void Active()
    {
        base.Active();
    }

    public override void Hide()
    {
        base.Hide();
        // Stops the ticking timer so it does not keep updating a hidden page.
        TimerMgr.Instance.Destroy("speedTimeKey");
    }
}
