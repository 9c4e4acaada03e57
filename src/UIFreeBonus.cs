/*
 * Free bonus popup. On each show it draws one reward row by weight from the table and offers it
 * for a rewarded ad or a fixed diamond price. A type 1 row adds coin speed-up time, and any other
 * type drops a free car. Active pauses the main page's cache refresh and clears the claimed flag.
 * Hide restarts the bonus timer from config, resumes the cache refresh and, when a reward was
 * claimed, shows a screen hint built from the row.
 */
using System;
using DG.Tweening;
using Tools;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;

public class UIFreeBonus : UIPage
{
    private Button m_DiamondButton;
    private Button m_VideoButton;
    private Text m_TitleTxt;
    private Text m_DescTxt;
    private Image m_Icon;
    private Text m_NumTxt;
    private Text m_DiamondTxt;
    private int rewardID;
    /// <summary>
    /// Row drawn in Refresh; GetReward and Hide both read it, so it must be set before either of
    /// them runs.
    /// </summary>
    private FreeFonusDesc freeFonusDesc;
    private bool isGetReward;

    public UIFreeBonus():base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
       uiPath
            = "UIPrefab/UIFreeBonus";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }

    private void registerCompents()
    {
        ExtendTool.SetText(RegistCompent<Text>("Content/TitleLabel"), "FreeBonus");
        ExtendTool.SetText(RegistCompent<Text>("Content/VideoButton/Text"), "mianfei");
        m_DescTxt = RegistCompent<Text>("Content/DescLabel");
        RegistBtnAndClick("Content/CloseBtn", OnCloseClick);
        m_DiamondButton = RegistBtnAndClick("Content/DiamondButton", OnDiamondClick);
        m_VideoButton = RegistBtnAndClick("Content/VideoButton", OnVideoClick);
        // The ad button exists only when LoadingMgr allows video buttons; the diamond button is
        // always offered.
        m_VideoButton.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);

        m_NumTxt = RegistCompent<Text>("Content/Icon/bg/num");
        m_DiamondTxt = RegistCompent<Text>("Content/DiamondButton/Text");
        m_Icon = RegistCompent<Image>("Content/Icon");
    }

    private void RefrshUI()
    {

        // A new row is drawn on every Refresh, so reopening the page can change the offer.
        rewardID = GetID();
        freeFonusDesc = Game.TableMgr.GetInstance().GetFreeFonusDesc(rewardID);
        if (freeFonusDesc.type == 1)
        {
            m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/money");
        }
        else
        {
            m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/free1");
        }

        m_NumTxt.text = freeFonusDesc.rate.ToString();
        ExtendTool.SetText(m_DescTxt, freeFonusDesc.desc);
        m_DiamondTxt.text = GameDefine.BuyFreeFounsDiamond.ToString();
    }

    int GetID()
    {
        var list = Game.TableMgr.GetInstance().GetFreeFonusDescList();
        int totalWeigth = 0;

        for (int i = 0; i < list.Count; i++)
        {
            totalWeigth += list[i].weigth;
        }

        // Range with int arguments excludes the upper bound, so roll runs from 0 to totalWeigth
        // minus 1.
        int roll = UnityEngine.Random.Range(0, totalWeigth);

        var totalcurr = 0;

        for (int i = 0; i < list.Count; i++)
        {
            totalcurr += list[i].weigth;

            // Each row wins the rolls below its running sum; e.g. weights 3 and 7 give the first
            // row rolls 0 to 2.
            if (roll < totalcurr)
            {
                //进入到概率区
                return list[i].id;
            }
        }

        // Reached only when no row wins, as with an empty list or all weights zero, because roll
        // is then 0 and no running sum is greater than it.
        return -1;
    }

    private void OnVideoClick(string obj)
    {
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "空投包奖励道具", "空投包界面");
        ThirdPartMgr.GetInstance().ShowRewardedAd(OnRewardResult, StartLoadCallBack);
    }
    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "空投包奖励道具", "空投包界面");
    }

    private void OnRewardResult(bool isSuccess)
    {
        if (isSuccess)
        {
            // The flag is set before closing, so that Hide, which reads it, shows the reward hint.
            isGetReward = true;
            OnCloseClick(null);
            // GetReward runs after the close call and still uses the row held in freeFonusDesc.
            GetReward();
            if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.free_airdrop_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "空投包奖励道具", "空投包界面");
            }
        }
        else
        {
            Debugger.Log("观看免费获取车视频失败");
        }
    }

    private void OnDiamondClick(string obj)
    {

        // JudgeDiamondIsFull checks that the player can afford the price; only then is the price
        // spent and the reward granted.
        if (Global.gPlayerData.JudgeDiamondIsFull(GameDefine.BuyFreeFounsDiamond))
        {
            Global.gPlayerData.ConsumeDiamond(GameDefine.BuyFreeFounsDiamond);
            GetReward();
            isGetReward = true;
            OnCloseClick(null);
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.diamond_airdrop);
            ThirdPartAppLogEventTool.SendCostCoins("钻石", "获取空投包奖励", GameDefine.BuyFreeFounsDiamond, Global.gPlayerData.iOwnDiamond);

        }
        else
        {
            TipsMgr.GetInstance().ShowTips("DiamondUnEnoug");
        }
    }

    private void GetReward()
    {
        if (freeFonusDesc.type == 1)
        {
            // Type 1 rows extend the coin speed-up by the row's time, and the event lets listeners
            // refresh.
            Global.gPlayerData.Money5Time += freeFonusDesc.time;
            EventManager.Trigger("Refresh_5_SpeedUp");
        }
        else
        {
            // Any other type drops a free car, with the same arguments UIFreeBox uses.
            PowerUpMgr.CreateFreeDropCar(4, true);
        }
    }

    void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UIFreeBonus>();
    }

    public override void Refresh()
    {
        base.Refresh();
        RefrshUI();
    }

    public override void Active()
    {
        base.Active();
        UIGameMain.Instance.IsCanRefreshCacheData = false;
        isGetReward = false;
    }

    public override void Hide()
    {
        base.Hide();
        // Any pending show countdown is cleared and the bonus timer restarts from the configured
        // value, whether or not a reward was claimed.
        if (Global.gPlayerData.ShowFreeBonusTime > 0)
        {
            Global.gPlayerData.ShowFreeBonusTime = 0;
        }
        Global.gPlayerData.FreeBonusTime = Excel_Conf.GetConfigIntValue(Excel_Conf.FreeBonusTime);
        UIGameMain.Instance.IsCanRefreshCacheData = true;

        if (isGetReward)
        {
            // The hint page receives the image and the text joined by a comma.
            string hintStr = freeFonusDesc.hintImage + "," + freeFonusDesc.hintText;
            PageMgr.ShowPage<UIScreenHint>(hintStr);
        }
    }
}
