/*
 * Popup that grants offline earnings. Active reads the base amount from the page data and raises
 * it by the car model buff. The three buttons pay that amount once, twice through a rewarded ad,
 * or three times for a configured diamond cost. Each paying path closes the page, credits the
 * money and plays the coin effect toward the main screen's money icon. Hide always fires the
 * "CloseUIOfflineMoney" event, whichever path closed the page.
 */
using Common;
using DG.Tweening;
using Game;
using Game.SceneStates;
using Mgr;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIOfflineMoney : UIPage
{

    private Button m_CloseBtn;
    private Button m_DiamondBtn;
    private Button m_VideoBtn;
    private Text m_NumText;
    private Transform m_AssistantImageTrans;
    /// <summary>
    /// Offline amount after the buff; it is set on every Active and read by all three claim paths.
    /// </summary>
    private decimal money;
    /// <summary>
    /// Read once in Awake from the "offlineCoinNums" config value; a non-numeric value makes
    /// int.Parse throw.
    /// </summary>
    private int costDiamond;

    public UIOfflineMoney() : base(UIType.PopUp, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIOfflineMoney";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registCompents();
    }

    // 初始化成员变量
    private void registCompents()
    {
        m_CloseBtn = RegistBtnAndClick("ClosBtn", OnCloseClick);

        m_DiamondBtn = RegistBtnAndClick("v_group/DiamondBtn", OnDiamondClick);
        m_VideoBtn = RegistBtnAndClick("v_group/VideoBtn", OnVideoClick);
        m_NumText = RegistCompent<Text>("num");
        ExtendTool.SetText(RegistCompent<Text>("TitleLabel"), "OfflineBonus");
        ExtendTool.SetText(RegistCompent<Text>("TitleLabel/txt"), "GetFreeCoin");
        ExtendTool.SetText(RegistCompent<Text>("v_group/DiamondBtn/txt1"), "BonusThree");
        ExtendTool.SetText(RegistCompent<Text>("v_group/VideoBtn/txt1"), "BonusTwo");
        costDiamond = int.Parse(Game.TableMgr.GetInstance().GetConfDesc("offlineCoinNums").Value);
        RegistCompent<Text>("v_group/DiamondBtn/num").text = costDiamond.ToString();
        m_AssistantImageTrans = RegistCompent<Transform>("num/icon/assistantImage");
    }

    // video
    private void OnVideoClick(string obj)
    {
        // No other claim or second ad while this ad is pending; a failed ad enables them again.
        m_CloseBtn.interactable = m_DiamondBtn.interactable = m_VideoBtn.interactable = false;
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "离线奖励翻倍", "离线奖励界面", 0);
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
    }
    void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "离线奖励翻倍", "离线奖励界面", 0);
    }
    private void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            // The page closes before crediting, but money is still held in the field, so the
            // doubled amount is based on the value set in Active.
            PageMgr.ClosePage<UIOfflineMoney>();
            // Example: money 1200 credits 2400.
            Global.gPlayerData.ChangeMoney(money * 2);
            if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.offline_money_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "离线奖励翻倍", "离线奖励界面", 0);
            }
            MoneyEffectMgr.GetInstance().ShowMoneyEffect(UIGameMain.Instance.MoneyTrans.position, MoneyType.Money);
        }
        else
        {
            // When the ad reports failure, all buttons are enabled again so the player can choose
            // another option.
            m_CloseBtn.interactable = m_DiamondBtn.interactable = m_VideoBtn.interactable = true;
            Debugger.Log("观看免费领取加速视频失败");
        }
    }

    // diamond
    private void OnDiamondClick(string obj)
    {
        // Diamonds are checked against the cost read in Awake. With too few, nothing is spent and
        // a tip is shown.
        if (Global.gPlayerData.iOwnDiamond >= costDiamond)
        {
            PageMgr.ClosePage<UIOfflineMoney>();
            Global.gPlayerData.ConsumeDiamond(costDiamond);
            // Example: money 1200 and a cost of 50 spends 50 diamonds and credits 3600.
            Global.gPlayerData.ChangeMoney(money * 3);
            if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.offline_three_bonus_num);
            MoneyEffectMgr.GetInstance().ShowMoneyEffect(UIGameMain.Instance.MoneyTrans.position, MoneyType.Money);
            ThirdPartAppLogEventTool.SendCostCoins("钻石", "3倍离线奖励", costDiamond, Global.gPlayerData.iOwnDiamond);
        }
        else
        {
            TipsMgr.GetInstance().ShowTips("DiamondUnEnoug");
        }
    }

    // 关闭
    private void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UIOfflineMoney>();
        Global.gPlayerData.ChangeMoney(money);
        // Unlike the other paths, this event is sent for every area type.
        ThirdPartEventTool.UnitEvent(ThirdPartEventType.Offline);
        MoneyEffectMgr.GetInstance().ShowMoneyEffect(UIGameMain.Instance.MoneyTrans.position, MoneyType.Money);
    }

    // 刷新
    public override void Refresh()
    {
        base.Refresh();
        // The video button shows only when a rewarded ad is loaded and IsShowVideoBtn is set;
        // otherwise it stays hidden.
        if (ThirdPartTTAds.CurRewardType == TTAdsLoadType.Loaded)
        {
            m_VideoBtn.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
        }
        else
        {
            m_VideoBtn.gameObject.SetActive(false);
        }
        
    }

    public override void Active()
    {
        base.Active();
        // Re-enabled on each Active, since an earlier ad attempt may have left the buttons
        // disabled.
        m_CloseBtn.interactable = m_DiamondBtn.interactable = m_VideoBtn.interactable = true;
        money = (decimal)m_data;
        float addBuff = CarModelMgr.GetInstance().GetCarModelAddBuffByType(CarModelAttributeType.Type01);
        m_AssistantImageTrans.gameObject.SetActive(addBuff > 0);
        if(addBuff > 0)
        {
            // Example: m_data 1000 and addBuff 0.2 give money 1200. A buff of 0 or less leaves
            // 1000 and hides the helper image.
            money *= 1 + (decimal)addBuff;
        }
        ExtendTool.FormatCoin(m_NumText, money);
    }

    public override void Hide()
    {
        base.Hide();
        EventManager.Trigger("CloseUIOfflineMoney");
    }
}
