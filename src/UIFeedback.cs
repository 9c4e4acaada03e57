/*
 * Offers to turn the player's whole iOwnDaiBi balance into coins at a configured rate. Refresh
 * works out the payout and fills the texts each time the page is shown. Active re-enables the
 * buttons and subscribes to the coin-effect completion event. The confirm button pays out, plays
 * the coin effect and raises GetFeedBackReward, and Hide unsubscribes from the completion event
 * one frame later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIFeedback : UIPage
{
    private Button m_CloseBtn;
    private Button m_YesBtn;
    private Text m_MoneyNumText;
    private Text m_DaibiNum;
    /// <summary>
    /// Coin payout set by Refresh; OnBtnYes pays this stored value rather than working it out
    /// again.
    /// </summary>
    private decimal money;

    public UIFeedback() : base(UIType.PopUp, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIFeedback";
        topmode = UITopMode.AddTop;
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registCompents();
    }

    private void registCompents()
    {
        m_CloseBtn = RegistBtnAndClick("Content/CloseBtn", OnBtnClose);
        m_YesBtn = RegistBtnAndClick("Content/yesBtn", OnBtnYes);
        ExtendTool.SetText(RegistCompent<Text>("Content/TitleLabel"), "recycleTitle");
        ExtendTool.SetText(RegistCompent<Text>("Content/Desc1"), "recycleDesc1");
        ExtendTool.SetText(RegistCompent<Text>("Content/Desc3"), "recycleDesc3");
        ExtendTool.SetText(RegistCompent<Text>("Content/Desc4"), "recycleDesc4");
        ExtendTool.SetText(RegistCompent<Text>("Content/Desc5"), "recycleDesc5");
        ExtendTool.SetText(RegistCompent<Text>("Content/yesBtn/Text"), "recycleBtn");
    }

    void OnBtnYes(string obj)
    {
        // Both buttons are locked so the reward cannot be claimed twice; only the close button is
        // unlocked again, when the coin effect reports completion.
        InteractableButton(false);
        m_YesBtn.interactable = false;

        // The balance is zeroed before the coins are added, and the amount added is the one
        // computed when the page was shown.
        Global.gPlayerData.iOwnDaiBi = 0;
        Global.gPlayerData.ChangeMoney(money);
        // The coin effect flies toward the money transform of the currency display.
        MoneyEffectMgr.GetInstance().ShowMoneyEffect(GetCurrency().MoneyTrans.position, MoneyType.Money);

        EventManager.Trigger(EventEnum.GetFeedBackReward);
    }

    void OnBtnClose(string obj)
    {
        PageMgr.ClosePage<UIFeedback>();
    }

    public override void Refresh()
    {
        base.Refresh();
        var num = Global.gPlayerData.iOwnDaiBi;
        // The coin value is computed at each show from the balance at that moment; e.g. 12 held at a
        // rate of 500 gives 6000 coins.
        money = num * Excel_Conf.GetConfigIntValue(Excel_Conf.daibi_recycle);
        string numStr = ExtendTool.GetFormatCoin(num, 0);
        string moneyStr = ExtendTool.GetFormatCoin(money, 0);
        ExtendTool.SetText(RegistCompent<Text>("Content/Desc2"), "recycleDesc2", numStr, moneyStr);
        RegistCompent<Text>("Content/moneyNum").text = moneyStr;
        RegistCompent<Text>("Content/daibiNum").text = numStr;
    }
    
    public override void Active()
    {
        base.Active();        
        // Paired with the removal in DelayRemoveEvent, so each show adds the handler once and each
        // hide removes it.
        EventManager.Add("MoneyEffectPlayComplete", MoneyEffectPlayComplete);
        InteractableButton(true);
        m_YesBtn.interactable = true;
    }
    
    void InteractableButton(bool isInter)
    {
        m_CloseBtn.interactable = isInter;
    }

    private void MoneyEffectPlayComplete()
    {
        CloseBeForFun();
    }

    /// <summary>
    /// Only the close button is re-enabled; the confirm button stays disabled until the next
    /// Active.
    /// </summary>
    private void CloseBeForFun()
    {
        InteractableButton(true);
    }

    public override void Hide()
    {
        base.Hide();
        // The coroutine runs on LoadingMgr.Inst, not on this page.
        LoadingMgr.Inst.StartCoroutine(DelayRemoveEvent());        
    }

    IEnumerator DelayRemoveEvent()
    {
        // The handler stays registered until the end of the current frame, so a completion event
        // raised during that frame still reaches it.
        yield return new WaitForEndOfFrame();
        EventManager.Remove("MoneyEffectPlayComplete", MoneyEffectPlayComplete);
    }
}
