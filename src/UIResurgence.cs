/*
 * Revive prompt with a three-second countdown. Active enables UI input and the UI camera, sets the
 * label to 3 and starts a repeating timer every 0.05 s. Each tick lowers the remaining time,
 * shrinks the fill image and updates the whole-second label. At zero, ContinueDie stops the timer,
 * closes the page and lets the player car finish dying. Tapping revive stops the countdown, logs
 * an ad request and shows a rewarded ad. A successful ad restarts the race from the int passed as
 * page data and resumes play; a failed ad falls back to ContinueDie.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 复活界面
/// </summary>
public class UIResurgence : UIPage
{
    Button m_ResurgenceBtn;
    Text m_TimeText;
    Image m_ScheduleImage;

    const float m_CountDownTotal = 3; // 总读秒时间
    float m_CountDownCur;            //当前读秒时间
    const float m_CountDownInterval = 0.05f; // 读秒间隔
    int m_CountDownSecond;                 // 当前读过的秒数

    //构造方法
    public UIResurgence() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIResurgence";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public override void Active()
    {
        base.Active();
        UIRoot.Instance.EnableEventSystem(true);
        UIRoot.Instance.EnableUICamera(true);

        // (int)3 gives 3, so the label starts at "3" before the first tick.
        m_CountDownSecond = (int)m_CountDownTotal;
        m_TimeText.text = m_CountDownSecond.ToString();

        StartCountDown();
    }

    public override void Hide()
    {
        base.Hide();
    }

    void registerCompents()
    {
        m_ResurgenceBtn = RegistBtnAndClick("ResurgenceBtn", OnResurgenceClick);

        m_TimeText = RegistCompent<Text>("Time");
        m_ScheduleImage = RegistCompent<Image>("ImageY");
        ExtendTool.SetText(RegistCompent<Text>("ResurgenceBtn/Text"), "Resurgence");
    }

    #region 读秒
    void StartCountDown()
    {
        // StopCountDown removes the timer by this same name, so the two names must stay equal.
        TimerMgr.Instance.AddTimerRepeat("UIResurgenceCountDown", m_CountDownInterval, UpdateCountDown);
        m_CountDownCur = m_CountDownTotal;
    }

    void StopCountDown()
    {
        TimerMgr.Instance.Destroy("UIResurgenceCountDown");
    }

    void UpdateCountDown()
    {
        // Clamped at 0 so the fill never goes negative; for example, after 20 ticks 2.0 remains
        // and the fill is 2/3.
        m_CountDownCur = Math.Max(0, m_CountDownCur - m_CountDownInterval);
        m_ScheduleImage.fillAmount = m_CountDownCur / m_CountDownTotal;

        if (m_CountDownCur <= 0)
        {
            ContinueDie();
        }

        // Ceiling keeps "3" shown until less than 2 seconds remain; the label only changes when
        // the whole-second value drops, for example 2.95 still reads 3 and 2.0 reads 2.
        int countDownSecond = (int)Math.Ceiling(m_CountDownCur);
        if (countDownSecond < m_CountDownSecond)
        {
            m_CountDownSecond = countDownSecond;
            m_TimeText.text = m_CountDownSecond.ToString();
        }
    }
    #endregion

    void ContinueDie()
    {
        StopCountDown();
        PageMgr.ClosePage<UIResurgence>();
        CarMgr.GetInstance().PlayerCar.ContinueDie();
    }

    void OnResurgenceClick(string obj)
    {
        // The countdown is stopped first, so the prompt cannot expire into ContinueDie while the
        // ad is playing.
        StopCountDown();
        if (RaceMgr.Inst.isEndless)
        {
            ThirdPartAppLogEventTool.SendAdRequest("激励视频", "无尽模式复活", "复活界面", 0);
        }
        else
        {
            ThirdPartAppLogEventTool.SendAdRequest("激励视频", "普通模式复活", "复活界面", 0);
        }
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
    }
    /// <summary>
    /// 刚开始播放广告回调
    /// </summary>
    void StartLoadCallBack()
    {
        if (RaceMgr.Inst.isEndless)
        {
            ThirdPartAppLogEventTool.SendAdSend("激励视频", "无尽模式复活", "复活界面", 0);
        }
        else
        {
            ThirdPartAppLogEventTool.SendAdSend("激励视频", "普通模式复活", "复活界面", 0);
        }
    }
    void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            // The page data must be a boxed int here, otherwise the cast throws.
            RaceMgr.Inst.Restart((int)m_data);
            if (!RaceMgr.Inst.isEndless)
            {
                // In non-endless races the current mode is treated as RaceNormal, and its speed is
                // reset for the player's map level.
                RaceNormal raceNormal = RaceMgr.Inst.CurRaceMode as RaceNormal;
                raceNormal.GetMapNormalSpeed.SetSpeed(false, Global.gPlayerData.IMapLevel);
            }
            RaceMgr.Inst.StartContinue();
            PageMgr.ClosePage<UIResurgence>();
            if (RaceMgr.Inst.isEndless)
            {
                if (Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
                {
                    ThirdPartEventTool.UnitEvent(ThirdPartEventType.endless_resurgence_num_csj);
                    ThirdPartAppLogEventTool.SendAdShow("激励视频", "无尽模式复活", "复活界面", 0);
                    ThirdPartAppLogEventTool.SendRevive("无尽模式", 0, "观看激励视频");
                }
            }
            else
            {
                if (Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
                {
                    ThirdPartEventTool.UnitEvent(ThirdPartEventType.resurgence_num_csj);
                    ThirdPartAppLogEventTool.SendAdShow("激励视频", "普通模式复活", "复活界面", 0);
                    ThirdPartAppLogEventTool.SendRevive("普通模式", Global.gPlayerData.IMapLevel, "观看激励视频");
                }
            }
            CarMgr.GetInstance().ResumeAI();
        }
        else
        {
            Debugger.Log("观看领取双倍奖励视频失败");
            // A failed or skipped ad ends the revive attempt exactly as if the countdown had run
            // out.
            ContinueDie();
        }
    }
}
