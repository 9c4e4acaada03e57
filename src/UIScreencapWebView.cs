/*
 * Full-screen activity page that loads a web page into the "WebView" rect each time the page
 * becomes active. The request URL carries the device's unique identifier as the device_id query
 * value. When the web view reports that it has closed, the page closes itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>  开启录制活动界面 </summary>
public class UIScreencapWebView : UIPage
{
    RectTransform m_WebViewTrans;
    UniWebView m_WebView;

    public UIScreencapWebView() : base(UIType.Mask, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIScreencapWebView";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        m_WebViewTrans = RegistCompent<RectTransform>("WebView");
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public override void Active()
    {
        base.Active();

        string uuid;


        // SystemInfo.deviceUniqueIdentifier is Unity's per-device id, so the page learns which
        // device opened it.
        uuid = SystemInfo.deviceUniqueIdentifier;
        string url = "https://events.example/game_event/activity?device_id={0}";
        url = string.Format(url, uuid);

        Debugger.Log("url={0}", url);

        // The handle returned by the manager is stored, and a new web view is requested on every
        // activation.
        m_WebView = UniWebViewMgr.GetInstance().LoadWeb(url, m_WebViewTrans, OnCloseCallBack);
    }

    void OnCloseCallBack()
    {
        PageMgr.ClosePage<UIScreencapWebView>();
        Debugger.Log("关闭录屏网页界面");
    }

    public override void Hide()
    {
        base.Hide();
    }
}
