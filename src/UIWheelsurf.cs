/*
 * Runs a six-slot prize wheel that players spin by paying diamonds or by watching a rewarded ad
 * that uses one stored free spin. Awake reads the spin limits, binds the widgets and slots, loads
 * the prize table and sums its weights. StartDraw then picks a prize by weight, turns the wheel to
 * it and opens the reward page when the tween ends. While a tween runs, m_IsComplete blocks the
 * spin and close buttons. JudgeRemainTimes shows the free-spin count and runs a one-second timer
 * for the recovery countdown, and Hide shows a hint for the last prize.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Game;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIWheelsurf : UIPage
{
    public UIWheelsurf() : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIWheelsurf";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    #region System virtual function

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        // Read once per Awake: spin_MaxTimes caps stored free spins for the countdown check, and
        // SPIN_MaxIntervalTimes is the full interval shown when no countdown runs.
        spin_MaxTimes = Excel_Conf.GetConfigIntValue(Excel_Conf.SPIN_MaxTimes);
        SPIN_MaxIntervalTimes = Excel_Conf.GetConfigIntValue(Excel_Conf.SPIN_MaxIntervalTimes);
 
        // Order matters: registCompents fills m_SpinItemList, which InitData indexes by prize, and
        // setRewardData sums the prizeList that InitData loads.
        registCompents();
        InitData();
        setRewardData();
    }

    private void SpinTimeComplete()
    {
        JudgeRemainTimes();
    }

    /// <summary> 设置所有奖励数据 </summary>
    private void setRewardData()
    {
        // weight becomes the exclusive upper bound of the roll in StartDraw; for example, weights
        // 10, 30 and 60 give 100.
        weight = 0;
        for (int i = 0; i < prizeList.Count; i++)
        {
            weight += prizeList[i].weight;
        }
    }

    /// <summary> 初始化数据 </summary>
    private void InitData()
    {
        prizeList = TableMgr.GetInstance().GetPrizeDescList();
        for (int i = 0; i < prizeList.Count; i++)
        {
            PrizeDesc prize = prizeList[i];
            // Slot i shows prize i, so the prize table can have no more rows than the six slots
            // built in registCompents, or this index goes out of range.
            m_SpinItemList[i].Refresh(prize);
        }
        // The cost is parsed from config text on each use; int.Parse throws if the value is not a
        // whole number.
        int diamondNum = int.Parse(TableMgr.GetInstance().GetConfDesc("wheelsurfCost").Value);
        m_DiamondText.text = diamondNum.ToString();
    }

    /// <summary> 注册组件 </summary>
    private void registCompents()
    {
        //注册组件	
        Text titleTxt = this.RegistCompent<Text>("Content/TitleLabel");
        titleTxt.SetText("freespin_title");
        Text buttonTxt = this.RegistCompent<Text>("Content/Button2/txt");
        buttonTxt.SetText("mianfei");
        RegistBtnAndClick("Content/CloseBtn", OnCloseClick);
        RegistBtnAndClick("Content/infoBtn", OninfoBtnClick);
        m_DiamondButton = RegistBtnAndClick("Content/Button1", OnDiamondClick);
        m_VideoButton = RegistBtnAndClick("Content/Button2", OnVideoClick);
        m_VideoButton.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);//广告开关

        m_TimeText = this.RegistCompent<Text>("Content/num");
        m_DiamondText = this.RegistCompent<Text>("Content/Button1/txt");

        m_NextFreeGetRewardTimeText = this.RegistCompent<Text>("Content/time");
        m_NextFreeGetRewardTimeText.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);//广告开关

        m_SpinBase02Image = this.RegistCompent<Image>("Content/spinbase01/spinbase02");
        // Starts the wheel unrotated; StartDraw sets absolute angles counted from zero.
        m_SpinBase02Image.transform.localRotation = Quaternion.identity;
        // Slots item01 to item06 sit under the rotating image, so they turn with it.
        for (int i = 1; i <= 6; i++)
        {
            RectTransform itemTras = this.RegistCompent<RectTransform>("Content/spinbase01/spinbase02/item0" + i);
            GameObject itemGo = itemTras.gameObject;
            m_SpinItemList.Add(new SpinItem(itemGo));
        }
    }

   
    /// <summary> 使用钻石方式购买 </summary>
    /// <param name="obj"></param>
    private void OnDiamondClick(string obj)
    {
        // Ignores taps while a spin is animating, so a second draw cannot start mid-tween.
        if (!m_IsComplete)
        {
            return;
        }
        int diamondNum = int.Parse(TableMgr.GetInstance().GetConfDesc("wheelsurfCost").Value);
        // Diamonds are spent only when this check passes; otherwise a tip is shown and nothing is
        // drawn.
        bool enough = Global.gPlayerData.JudgeDiamondIsFull(diamondNum);
        if (enough)
        {
            Global.gPlayerData.ConsumeDiamond(diamondNum);
            
            StartDraw();
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.diamond_wheel);//友盟
            ThirdPartAppLogEventTool.SendCostCoins("钻石", "购买大转盘次数", diamondNum, Global.gPlayerData.iOwnDiamond);
        }
        else
        {
            TipsMgr.GetInstance().ShowTips("DiamondUnEnoug");
        }

    }

    /// <summary> 观看视频方式购买的操作 </summary>
    /// <param name="obj"></param>
    private void OnVideoClick(string obj)
    {
        if (!m_IsComplete)
        {
            return;
        }

        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "免费大转盘", "大转盘界面", 0);

        // The first callback gets the ad result, and the second only logs an ad event.
        ThirdPartMgr.GetInstance().ShowRewardedAd(delegate (bool isSuccess)
        {
            if (isSuccess)
            {
                // A successful ad uses one stored free spin; the new count goes to the server and
                // red-point listeners are told to refresh.
                Global.gPlayerData.SpinRewardNum--;
                ServerMgr.GetInstance().SendServerSpinFreeNum();
                EventManager.Trigger("RefreshSpinRedPoint");
                if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
                {
                    //穿山甲播放视频奖励
                    ThirdPartEventTool.UnitEvent(ThirdPartEventType.free_wheel_csj);
                    ThirdPartAppLogEventTool.SendAdShow("激励视频", "免费大转盘", "大转盘界面", 0);
                }
                Global.gPlayerData.LastOffLineTime = DateTime.Now;
                int currtSpinIntervalTimes = Excel_Conf.GetConfigIntValue(Excel_Conf.SPIN_MaxIntervalTimes);
                // Starts the recovery countdown only if none is running; a running countdown keeps
                // its remaining time.
                if (Global.gPlayerData.SpinFreeTime <= 0)
                {
                    Global.gPlayerData.SpinFreeTime = currtSpinIntervalTimes;
                }
                else
                {
                    //下一次回复时间保持不变
                }
                // Draws first, then refreshes the button and countdown text with the lowered
                // count.
                StartDraw();
                JudgeRemainTimes();
            }
            else
            {
                Debugger.Log("观看免费领取加速视频失败");
            }
        }, () =>
        {
            ThirdPartAppLogEventTool.SendAdSend("激励视频", "免费大转盘", "大转盘界面", 0);
        });
    }


    /// <summary> 判断剩余抽奖次数 </summary>
    private void JudgeRemainTimes()
    {
        // Video spins are gated here: the button is disabled when no free spins remain.
        m_VideoButton.interactable = Global.gPlayerData.SpinRewardNum > 0;

        if (LoadingMgr.Inst.IsShowVideoBtn)
            m_TimeText.SetText("FreeNums", Global.gPlayerData.SpinRewardNum);//免费次数: {0}
        else
            m_TimeText.text = string.Empty;

        // A countdown shows only while it runs and the stored spins are below the cap; with cap 5
        // and 5 stored, the full interval is shown instead.
        if (Global.gPlayerData.SpinFreeTime > 0 && Global.gPlayerData.SpinRewardNum < spin_MaxTimes)
        {
            m_NextFreeGetRewardTimeText.SetText("RecoverTime", Util.ChageSecondsbyMinutes((int)Global.gPlayerData.SpinFreeTime));//{0}后恢复
            // Destroys any timer under this key before adding one, so repeated calls never stack
            // two one-second updates.
            if (TimerMgr.Instance.IsRunning("SpinFreeTimeKey"))
            {
                TimerMgr.Instance.Destroy("SpinFreeTimeKey");
            }
            TimerMgr.Instance.AddTimerRepeat("SpinFreeTimeKey", 1, UpdateTime);
           
        }
        else
        {
            TimerMgr.Instance.Destroy("SpinFreeTimeKey");
            m_NextFreeGetRewardTimeText.SetText("RecoverTime", Util.ChageSecondsbyMinutes(SPIN_MaxIntervalTimes));//{0}后恢复
        }
    }

    void UpdateTime()
    {
        // Only displays SpinFreeTime; this class never lowers it, and the timer stops itself once
        // the value reaches zero.
        m_NextFreeGetRewardTimeText.SetText("RecoverTime", Util.ChageSecondsbyMinutes((int)Global.gPlayerData.SpinFreeTime));//{0}后恢复
        if (Global.gPlayerData.SpinFreeTime <= 0)
        {
             TimerMgr.Instance.Destroy("SpinFreeTimeKey");
        }
    }

    /// <summary> 开始抽奖 </summary>
    private void StartDraw()
    {
        // Weighted pick: rolls in [0, weight) and takes the first prize whose running weight sum
        // exceeds the roll. With weights 10, 30 and 60, a roll of 25 passes 10, stops at 40 and
        // gives rewardId 2.
        System.Random rd = new System.Random();
        int randomValue = rd.Next(0, weight);
        int prizeAmount = prizeList.Count;
        int weightValue = 0;
        for (int i = 0; i < prizeAmount; i++)
        {
            PrizeDesc prize = prizeList[i];
            weightValue += prize.weight;
            if (randomValue < weightValue)
            {
                // rewardId is 1-based; Hide uses rewardId - 1 to index the hint table.
                rewardId = i + 1;
                break;
            }
        }
        Debugger.Log("获得的奖励ID" + rewardId);
        //开始执行选中物品的旋转动画			
        float time = 2.0f / 4;//总时间
        int roundCount = 3;
        // smallLength is the slot angle in whole degrees, 60 for six prizes. smallLength / 360 is
        // integer division and gives 0 here, so dotweenTime works out to 0.5 * 3 = 1.5 seconds.
        int smallLength = 360 / prizeAmount;
        float dotweenTime = time * (roundCount + smallLength / 360);
        // Adds twelve slots of spin before the target: rewardId 2 with six prizes gives 13 * 60 =
        // 780 degrees, which ends at 780 % 360 = 60.
        float totalAngle = (rewardId + 12 - 1) * smallLength;
        float angle = 0f;

        // Cleared here and set again in OnComplete, locking the buttons for the whole tween.
        m_IsComplete = false;
        tween = DOTween.To(() => { return angle; },
                          x => { angle = x; },
                          totalAngle,
                          dotweenTime).SetEase(Ease.InOutSine);
        tween.OnUpdate(delegate
        {
            // The tween drives a local float that starts at 0, and this sets the absolute
            // rotation, so each spin restarts from 0 wherever the last one stopped.
            m_SpinBase02Image.transform.rotation = Quaternion.Euler(0, 0, angle % 360);
        });
        tween.OnComplete(delegate
        {
            SoundMgr.GetInstance().Play2DSound(AudioType.GetAward);
            //显示结果弹窗
            m_IsShowUIScreenHint = true;
            PageMgr.ShowPage<UISpinReward>(rewardId);
            m_IsComplete = true;
        });

    }

    /// <summary> 点击关闭按钮操作 </summary>
    /// <param name="obj"></param>
    private void OnCloseClick(string obj)
    {
        if (!m_IsComplete)
        {
            return;
        }
        PageMgr.ClosePage<UIWheelsurf>();
    }

    private void OninfoBtnClick(string obj)
    {
        PageMgr.ShowPage<UIWheelInfo>();
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    #endregion

    public override void Active()
    {
        base.Active();
        EventManager.Add("SpinTimeComplete", SpinTimeComplete);
        m_IsShowUIScreenHint = false;
        //注册界面时，不允许刷新缓存数据	
        UIGameMain.Instance.IsCanRefreshCacheData = false;
        // Each showing starts unlocked and at the zero angle, then updates the spin count and
        // timer.
        m_IsComplete = true;
        m_SpinBase02Image.transform.localRotation = Quaternion.identity;
        JudgeRemainTimes();
    }

    public override void Hide()
    {
        base.Hide();
        // Paired with the Add in Active, so the handler is not left registered while hidden.
        EventManager.Remove("SpinTimeComplete", SpinTimeComplete);
        //允许刷新界面
        UIGameMain.Instance.IsCanRefreshCacheData = true;
        // Runs only if a spin finished during this showing; hint row rewardId - 1 is passed as
        // "icon,text".
        if (m_IsShowUIScreenHint)
        {
            HintDesc hintDesc = TableMgr.GetInstance().GetHintDescList()[rewardId - 1];
            string dataStr = hintDesc.icon + "," + hintDesc.text;
            PageMgr.ShowPage<UIScreenHint>(dataStr);
            m_IsShowUIScreenHint = false;
        }
        // Stops the countdown timer, since UpdateTime writes to this page's text.
        if (TimerMgr.Instance.IsRunning("SpinFreeTimeKey"))
        {
            TimerMgr.Instance.Destroy("SpinFreeTimeKey");
        }
    }


    private int maxLuckDrawNum = 3;
    private Text m_DiamondText;
    private List<PrizeDesc> prizeList;
    /// <summary>
    /// Sum of all prize weights, set in setRewardData.
    /// </summary>
    private int weight;
    private Image m_SpinBase02Image;
    private Button m_VideoButton;
    private Button m_DiamondButton;
    private int curLuckDrawNum;
    /// <summary>
    /// False while the wheel tween runs; the spin and close handlers return early until it is true.
    /// </summary>
    private bool m_IsComplete;
    private bool m_IsShowUIScreenHint;
    private Text m_TimeText;
    private List<SpinItem> m_SpinItemList = new List<SpinItem>();
    private Text m_NextFreeGetRewardTimeText;
    private int spin_MaxTimes;
    private int SPIN_MaxIntervalTimes;
    TweenerCore<float, float, FloatOptions> tween;
    /// <summary>
    /// 1-based index of the last drawn prize in prizeList.
    /// </summary>
    int rewardId;// 奖励ID
}
