/*
 * Mask page that hosts a web view inside its WebView rect. Each Active fetches the URL from
 * UniWebViewMgr and loads it with OnCloseCallBack, which applies the counts the web content
 * returns. The close button instead destroys the view and closes the page without any rewards.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWebView : UIPage
{
    private RectTransform m_ContentTrans;
    private UniWebView m_WebView;
    public UIWebView() : base(UIType.Mask, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIWebView";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        this.RegistBtnAndClick("Content/CloseBtn", OnCloseBtnClick);

        Debugger.Log("UIWebView  Screen.width={0}, Screen.height={1}", Screen.width, Screen.height);

        this.RegistCompent<Text>("Content/TitleLabel").SetText("driftContestTitle");
        m_ContentTrans = this.RegistCompent<RectTransform>("WebView");
    }

    /// <summary>
    /// A count of zero or less skips its step; for example, (0, 5, 0) only passes 5 to
    /// ConsumeAdCoin and sets join_state to 1.
    /// </summary>
    private void OnCloseCallBack(int join_count, int chip_count, int diamond_count)
    { 
        PageMgr.ClosePage<UIWebView>();
        //奖励界面
        if (diamond_count > 0)
        {
            Global.gPlayerData.ChangeDiamond(diamond_count);
            MoneyEffectMgr.GetInstance().ShowMoneyEffect(UIGameMain.Instance.DiamondTrans.position, MoneyType.Diamond);
        }
        if (chip_count > 0)
        {
            Global.gPlayerData.ConsumeAdCoin(chip_count);
        }
        if (join_count > 0)
        {
            Global.gPlayerData.join_count = join_count;
        }
        if (diamond_count > 0 || chip_count > 0 || join_count > 0)
        {
            UniWebViewMgr.GetInstance().join_state = 1;
        }
        EventManager.Trigger("RefreshJoinState");
        // Sent in every case, so a call with all zeros still reports the stored join_count and
        // join state.
        ThirdPartNotifacation.SendChipNum(Global.gPlayerData.join_count, UniWebViewMgr.GetInstance().join_state);
    }

    private void OnCloseBtnClick(string obj)
    {
        UniWebViewMgr.GetInstance().DestoryWebView(m_WebView);
        PageMgr.ClosePage<UIWebView>();
    }

    public override void Refresh()
    {
        base.Refresh();
    }


    public override void Active()
    {
        base.Active();
        // A new web view is loaded on every activation, and m_WebView keeps the latest one for the
        // close button to destroy.
        var url = UniWebViewMgr.GetInstance().GetURL();
        m_WebView = UniWebViewMgr.GetInstance().LoadWeb(url,m_ContentTrans , OnCloseCallBack);
    }

    public override void Hide()
    {
        base.Hide();
    }

}
