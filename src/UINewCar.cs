/*
 * Popup for a newly unlocked car. It shows the icon, level and name of the car at the player's
 * highest unlocked id, plus a diamond reward read from the car table. Refresh fills these and
 * stores the reward in diamond, which the rewarded-ad callback later adds to the player. Active
 * hooks the money-effect completion event so the page closes once the diamond effect finishes, and
 * Hide removes the hook a frame later. Both buttons stay disabled while a claim is pending, and a
 * failed ad enables them again.
 */
using Common;
using DG.Tweening;
using Game;
using Game.SceneStates;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 消息弹出框
public class UINewCar : UIPage
{
    private Button m_GetButton;
    private Button m_VideoButton;
    private Button m_CloseBtn;
    private Text m_TitleTxt;
    private Image m_Icon;
    private Text m_nameTxt;
    private Text m_levelTxt;
    private Text m_operationTxt;
    private Text m_NumTxt;
    private Image m_d_icon;
    /// <summary>
    /// Set to true in Active and false in Hide; this class never reads it.
    /// </summary>
    public bool IsActived = false;
    // 静态单例
    public static UINewCar Instance;
    /// <summary>
    /// Reward amount from the car table's share_diamond, written by RefreshUI; it stays 0 until
    /// Refresh has run.
    /// </summary>
    private int diamond;

    public UINewCar() : base(UIType.PopUp, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UINewCar";
        topmode = UITopMode.AddTop;
        alphaBackground = UIAlphaBackground.DoAlpha;//Don't change！！！！！
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        Instance = this;
        // 初始化变量
        registCompents();
    }

    // 初始化成员变量
    private void registCompents()
    {
        m_CloseBtn = RegistBtnAndClick("Content/CloseBtn", OnCloseClick);

        m_GetButton = RegistBtnAndClick("Content/group_v/getButton", OnGetClick);
        m_VideoButton = RegistBtnAndClick("Content/group_v/videoButton", OnVideoClick);
        // The video button and the diamond icon follow IsShowVideoBtn only once, when the
        // components are registered.
        m_VideoButton.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
        Text moreDiamond_Txt = RegistCompent<Text>("Content/group_v/getButton/Text");
        ExtendTool.SetText(moreDiamond_Txt, "GetReward1");
        Text reward2_Txt = RegistCompent<Text>("Content/group_v/videoButton/Text");
        ExtendTool.SetText(reward2_Txt, "mianfei");
        m_TitleTxt = RegistCompent<Text>("Content/TitleLabel");
        ExtendTool.SetText(m_TitleTxt, "lockedCar");
        m_operationTxt = RegistCompent<Text>("Content/operation");
        m_Icon = RegistCompent<Image>("Content/Icon");
        m_NumTxt = RegistCompent<Text>("Content/d_icon/d_num");
        m_d_icon = RegistCompent<Image>("Content/d_icon");
        m_d_icon.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
        m_nameTxt = RegistCompent<Text>("Content/name");
    }

    // 看视频领取钻石
    private void OnVideoClick(string obj)
    {
        // The buttons stay disabled through the ad; only a failed ad calls
        // InteractableButton(true) again.
        InteractableButton(false);
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "解锁新车", "解锁新车界面", Global.gPlayerData.iMaxLockedCarId);
        // RewardResut receives the ad outcome; StartLoadCallBack only sends the ad-sent log event.
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut,StartLoadCallBack);
    }

    void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "解锁新车", "解锁新车界面", Global.gPlayerData.iMaxLockedCarId);
    }
    // 广播奖励
    private void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            // Adds the amount shown on the page. The buttons stay disabled, and
            // MoneyEffectPlayComplete closes the page once the effect ends.
            Global.gPlayerData.ChangeDiamond(diamond);
            // The extra analytics events go out only for the China area type.
            if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.unlock_new_car_award_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "解锁新车", "解锁新车界面", Global.gPlayerData.iMaxLockedCarId);
                ThirdPartAppLogEventTool.SendGetCoins("钻石", "解锁新车视频奖励", diamond, Global.gPlayerData.iOwnDiamond);
            }
            MoneyEffectMgr.GetInstance().ShowMoneyEffect(GetCurrency().DiamondTrans.position, MoneyType.Diamond);
        }
        else
        {
            InteractableButton(true);
        }
    }

    // 关闭页面
    private void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UINewCar>();
    }

    // 领取按钮
    private void OnGetClick(string obj)
    {
        // Closes without granting diamonds; the reward is added only on the video path.
        InteractableButton(false);
        PageMgr.ClosePage<UINewCar>();
    }

    // 刷新
    public override void Refresh()
    {
        base.Refresh();
        RefreshUI();
    }

    // 刷新UI
    private void RefreshUI()
    {
        int unlockCarType = Global.gPlayerData.iMaxLockedCarId;
        CarDesc desc = Game.TableMgr.GetInstance().GetCarDesc(unlockCarType);
        m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Shadow/shadow_" + desc.icon);
        // Example: car id 3 shows "Lv.3 " followed by the translated name.
        m_nameTxt.text = "Lv." + unlockCarType + " " + Util.GetTransLationText(desc.name);
        diamond = desc.share_diamond;
        m_NumTxt.text = diamond.ToString();
        ExtendTool.SetText(m_operationTxt, "CarOperate", desc.desccontrol);
    }

    public override void Active()
    {
        base.Active();
        IsActived = true;
        // A listener is added on every Active and Hide removes it, so each show and hide pair
        // keeps a single listener.
        EventManager.Add("MoneyEffectPlayComplete", MoneyEffectPlayComplete);
        InteractableButton(true);
    }

    public override void Hide()
    {
        base.Hide();
        IsActived = false;
        // The removal is deferred to the end of the frame and runs as a coroutine on
        // LoadingMgr.Inst rather than on this page.
        LoadingMgr.Inst.StartCoroutine(DelayRemoveEvent());
    }

    IEnumerator DelayRemoveEvent()
    {
        yield return new WaitForEndOfFrame();
        EventManager.Remove("MoneyEffectPlayComplete", MoneyEffectPlayComplete);
    }

    private void MoneyEffectPlayComplete()
    {
        // Closing here is what ends the page after a successful video claim.
        PageMgr.ClosePage<UINewCar>();
    }

    private void InteractableButton(bool isInter)
    {
        m_GetButton.interactable = isInter;
        m_VideoButton.interactable = isInter;
    }
}
