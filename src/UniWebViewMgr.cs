/*
 * Opens web pages in a UniWebView laid over a given RectTransform, handles messages the page sends
 * back, and reports results when the page closes. GetURL encrypts the device ID, package name,
 * saved ad coin count and join count with Key into a token parameter. Both LoadWeb overloads
 * create the view, store a close callback and subscribe the handlers. A get-gem message decrypts a
 * returned token into three counters. close_webview or the Android back action leads to
 * DestoryWebView, which tears the view down and then fires the stored callbacks. Callbacks and
 * counters live on the shared instance, so pages open at the same time share them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebViewMgr
{
    private static UniWebViewMgr g_Instance = null;
    public bool IsOpen = false;
    /// <summary>
    /// Used both to encrypt the outgoing token and to decrypt get-gem replies.
    /// </summary>
    public String Key = "YOUR_16_CHAR_KEY";
    /// <summary>
    /// Alpha 0, so the view background is fully transparent.
    /// </summary>
    private Color backColor = new Color(0,0,0,0);

    public int join_state;
    /// <summary>
    /// Set by the first LoadWeb overload and called from DestoryWebView with join, chip and diamond
    /// counts, in that order.
    /// </summary>
    private Action<int,int,int> m_CloseCallBack;
    private Action m_CloseScreencapCallBack;
    /// <summary>
    /// Filled from get-gem messages; the first LoadWeb overload zeroes them.
    /// </summary>
    private int chip_count = 0;
    private int join_count = 0;
    private int diamond_count = 0;
    public static UniWebViewMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new UniWebViewMgr();
        }
        return g_Instance;
    }

    /// <summary>
    /// 获取活动地址，以token形式传输参数
    /// </summary>
    public string GetURL()
    {
        // This local hides the chip_count field, so the URL carries the saved iAdCoin value and
        // not a count received from a page.
        int chip_count = Global.gPlayerData.iAdCoin;
        string deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        string package_name = "com.example.mergecar.app";
        string tokenStr = "user_id={0}&package_name={1}&chip_count={2}&join_count={3}";

        // Placeholders fill in order. With iAdCoin 12 and join_count 3, the plain text ends in
        // chip_count=12&join_count=3 before encryption.
        tokenStr = string.Format(tokenStr, deviceUniqueIdentifier, package_name, chip_count, Global.gPlayerData.join_count);
        string token = AESHelper.AesEncrypt(tokenStr, Key);
        string url = "https://activity.example/game_channel/enjoy-drift?token={0}";
        url = string.Format(url, token);

        Debugger.Log("url={0},token={1}",url,tokenStr);
        return url;
    }

    /// <summary>
    /// 打开WebView动态生成活动页面分享
    /// </summary>
    /// <param name="url"> 拼接好参数url </param>
    ///  <param name="transform">RectTransform</param>
    /// <param name="closeCallBack">关闭页面回调</param>
    public UniWebView LoadWeb(string url,RectTransform transform, Action<int, int, int> closeCallBack = null)
    {
        // Zeroed so the close callback reports only what this page sends; any count the page never
        // sends stays 0.
        chip_count =join_count= diamond_count = 0;
        m_CloseCallBack = closeCallBack;
        GameObject webViewObject = new GameObject("UniWebView");
        Util.SetParent(webViewObject, transform.gameObject);
        UniWebView webView = webViewObject.AddComponent<UniWebView>();
        Debugger.Log("LoadWeb  Screen.width={0}, Screen.height={1}", Screen.width, Screen.height);

        webView.BackgroundColor = backColor;
        // The view takes its on-screen frame from this RectTransform.
        webView.ReferenceRectTransform = transform;
        webView.Load(url);
        webView.Show();

        webView.OnPageFinished += _webView_OnPageFinished;
        webView.OnMessageReceived += _webView_OnMessageReceived;
        webView.OnPageErrorReceived += _view_OnPageErrorReceived;
        webView.OnShouldClose += _view_OnShouldClose;
        webView.OnPageStarted += _view_OnPageStarted;

        return webView;
    }

    /// <summary>
    /// 打开WebView截图生成自定义内容的推广页面
    /// </summary>
    /// <param name="url"> 拼接好参数url </param>
    ///  <param name="transform">RectTransform</param>
    /// <param name="closeCallBack">关闭页面回调</param>
    public UniWebView LoadWeb(string url, RectTransform transform, Action closeCallBack = null)
    {
        m_CloseScreencapCallBack = closeCallBack;
        GameObject webViewObject = new GameObject("UniWebView");
        Util.SetParent(webViewObject, transform.gameObject);
        UniWebView webView = webViewObject.AddComponent<UniWebView>();

 
        Debugger.Log("LoadWeb  Screen.width={0}, Screen.height={1}", Screen.width,Screen.height);
        webView.BackgroundColor = backColor;
        webView.ReferenceRectTransform = transform;
        // Registers an extra URL scheme, so links using it are reported to the message handler.
        webView.AddUrlScheme("byted");
        webView.Load(url);

        webView.Show();
        webView.OnPageFinished += _webView_OnPageFinished;
        webView.OnMessageReceived += _webView_OnMessageReceived;
        webView.OnPageErrorReceived += _view_OnPageErrorReceived;
        webView.OnShouldClose += _view_OnShouldClose;
        webView.OnPageStarted += _view_OnPageStarted;
        return webView;
    }

    /// <summary>
    /// 页面加载开始
    /// </summary>
    private void _view_OnPageStarted(UniWebView webView, string url)
    {
        Debugger.Log("网页开始加载：{0}", url);
    }
    /// <summary>
    /// 页面加载失败
    /// </summary>
    private void _view_OnPageErrorReceived(UniWebView webView,int errorCode, string errorMessage)
    {
        Debugger.Log("网页加载出错：" + errorMessage);
    }
    /// <summary>
    /// H5页面javaScript发送过来的消息
    /// </summary>
    private void _webView_OnMessageReceived(UniWebView webView, UniWebViewMessage message)
    {
        Debugger.Log("接收到信息：{0},RawMessage={1}",message.Path,message.RawMessage);
        // Argument logging is skipped when the message carries none.
        if (message.Args != null)
        {
            foreach (KeyValuePair<string, string> kv in message.Args)
            {
                Debugger.Log("接收到信息参数：key={0},value={1}",kv.Key,kv.Value);
            }
        }
        switch (message.Path)
        {
            case "get-gem":
                // Expects the message to carry a token argument.
                string token = message.Args["token"];
                Debugger.Log("token={0}",token);
                string decryStr = AESHelper.AesDecrypt(token,Key);
                Debugger.Log("token={0},decryStr={1}",token, decryStr);
                // The decrypted text is split on '&' and each part on '='.
                // "join_count=2&diamond_count=50" sets join_count to 2 and diamond_count to 50 and
                // leaves chip_count as it was. Unknown keys are ignored, and a null split leaves
                // all counters unchanged.
                var list = Util.Str2StringArray(decryStr, '&');
                if (list != null)
                {
                    for (int i = 0; i < list.Length; i++)
                    {
                        Debugger.Log("content={0}",list[i]);
                        var array = Util.Str2StringArray(list[i], '=');

                        Debugger.Log("key={0},value={1}",array[0], array[1]);
                        switch (array[0])
                        {
                            case "join_count":
                                join_count = Util.Str2Int(array[1]);
                                break;
                            case "chip_count":
                                chip_count = Util.Str2Int(array[1]);
                                break;
                            case "diamond_count":
                                diamond_count = Util.Str2Int(array[1]);
                                break;
                            default:
                                break;
                        }
                    }

                    Debugger.Log("join_count{0},chip_count={1},diamond_count={2}",join_count, chip_count, diamond_count);
                }
                
                break;
            case "close_webview":
                // Same teardown as the Android back action, so the stored callbacks fire here too.
                DestoryWebView(webView);
                Debugger.Log("close_webview");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 需要执行的JS脚本
    /// </summary>
    public void AddScript(UniWebView webView, string js, string type, string data )
    {
        if (webView == null)
        {
            Debugger.Log("Please open the web view first.");
            return;
        }

        // The call is built only after the script is added with result code "0". It has the form
        // type(data,js);, so type "share", data "1" and js "f" run share(1,f);. Both texts are
        // inserted raw and must already be valid JavaScript.
        webView.AddJavaScript(js, (payload) => {
            if (payload.resultCode.Equals("0"))
            {
                Debugger.Log("添加成功");
                RunScript(webView, type + "(" + data + "," + js + ");");
            }
            else
            {
                Debugger.Log(payload.resultCode);
            }
        });
    }
    /// <summary>
    /// 运行JS脚本
    /// </summary>
    public void RunScript(UniWebView webView, string parameter )
    {
        Debugger.Log("运行参数：" + parameter);
        // The outcome is only logged; nothing is returned to the caller.
        webView.EvaluateJavaScript(parameter, (payload) => {
            if (payload.resultCode.Equals("0"))
            {
                Debugger.Log("运行js函数成功： " + payload);
            }
            else
            {
                Debugger.Log("运行js函数失败：" + payload.resultCode);
            }
        });
    }
    /// <summary>
    /// 页面加载完成
    /// </summary>
    private void _webView_OnPageFinished(UniWebView webView, int statusCode, string url)
    {
        Debugger.Log("网页加载成功");
    }
    /// <summary>
    /// android返回触发
    /// </summary>
    private bool _view_OnShouldClose(UniWebView webView)
    {
        // Destroys the view itself, then returns true so UniWebView treats the back action as
        // closing the page.
        DestoryWebView(webView);
        Debugger.Log("网页关闭");
        return true;
    }
    /// <summary>
    /// 将WebView隐藏并销毁对象
    /// </summary>
    public void DestoryWebView(UniWebView webView)
    {
        // The view is hidden and its handlers removed before its GameObject is destroyed.
        webView.Hide();
        webView.OnMessageReceived -= _webView_OnMessageReceived;
        webView.OnShouldClose -= _view_OnShouldClose;
        webView.OnPageErrorReceived -= _view_OnPageErrorReceived;
        webView.OnPageFinished -= _webView_OnPageFinished;
        webView.OnMessageReceived -= _webView_OnMessageReceived;
        webView.CleanCache();
        UnityEngine.Object.Destroy(webView.gameObject);
        // Each stored callback is cleared after its call, so it fires once per LoadWeb. Both fire
        // if both were set.
        if (m_CloseCallBack != null)
        {
            m_CloseCallBack(join_count,chip_count, diamond_count);
            m_CloseCallBack = null;
        }
        if (m_CloseScreencapCallBack != null)
        {
            m_CloseScreencapCallBack();
            m_CloseScreencapCallBack = null;
        }
    }

    /// <summary>
    /// Builds a bare view with no parent and no handlers attached, unlike LoadWeb.
    /// </summary>
    private UniWebView CreateWebView()
    {
        GameObject webViewObject = new GameObject("UniWebView");
        UniWebView webView = webViewObject.AddComponent<UniWebView>();
        return webView;
    }

}
