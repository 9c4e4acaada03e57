// Stand-in for UniWebView (UniWebView web view plugin): a view that loads nothing and keeps its URL; the host plays the page's part.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event MessageReceivedDelegate OnMessageReceived;
    public event ShouldCloseDelegate OnShouldClose;

    // Views that have loaded a URL and are not destroyed, in load order.
    static readonly List<UniWebView> open = new List<UniWebView>();
    readonly List<string> schemes = new List<string> { "uniwebview" };

    public Color BackgroundColor { get; set; }
    public RectTransform ReferenceRectTransform { get; set; }
    public string Url { get; private set; }
    // Stand-in only: whether Show was called more recently than Hide.
    public bool IsShown { get; private set; }

    public void Load(string url)
    {
        Url = url;
        if (!open.Contains(this)) open.Add(this);
    }

    public void Show() { IsShown = true; }
    public void Hide() { IsShown = false; }
    public void AddUrlScheme(string scheme) { if (!schemes.Contains(scheme)) schemes.Add(scheme); }
    public void CleanCache() { }

    // There is no page to run scripts in, so each script reports failure (resultCode not "0").
    public void AddJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        if (completionHandler != null) completionHandler(new UniWebViewNativeResultPayload("-1", "no page in the stand-in"));
    }
    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        if (completionHandler != null) completionHandler(new UniWebViewNativeResultPayload("-1", "no page in the stand-in"));
    }

    void OnDestroy() { open.Remove(this); }

    static UniWebView[] OpenViews() { return open.FindAll(v => v != null).ToArray(); }

    // Host API (stand-in only): the page sends a message such as "uniwebview://get-gem?token=abc".
    // Each open view whose schemes include the URL's scheme raises OnMessageReceived.
    public static void HostSendMessage(string url)
    {
        var message = new UniWebViewMessage(url);
        foreach (var v in OpenViews())
            if (v.schemes.Contains(message.Scheme) && v.OnMessageReceived != null) v.OnMessageReceived(v, message);
    }

    // Host API (stand-in only): the user asks to close (Android back). Each open view raises OnShouldClose
    // and is destroyed when it answers true (or has no handler), as the plugin does.
    public static void HostClose()
    {
        foreach (var v in OpenViews())
        {
            bool close = v.OnShouldClose == null || v.OnShouldClose(v);
            if (close)
            {
                open.Remove(v);
                Destroy(v);
            }
        }
    }

    // Host API (stand-in only): the page of each open view starts loading, then finishes with statusCode
    // (below 400) or fails with it (400 and above).
    public static void HostPageLoad(int statusCode)
    {
        foreach (var v in OpenViews())
        {
            if (v.OnPageStarted != null) v.OnPageStarted(v, v.Url);
            if (statusCode < 400) { if (v.OnPageFinished != null) v.OnPageFinished(v, statusCode, v.Url); }
            else if (v.OnPageErrorReceived != null) v.OnPageErrorReceived(v, statusCode, "HTTP " + statusCode);
        }
    }
}

// Stand-in for UniWebViewMessage (UniWebView web view plugin): a "scheme://path?key=value&..." URL taken apart.
public struct UniWebViewMessage
{
    public string RawMessage { get; private set; }
    public string Scheme { get; private set; }
    public string Path { get; private set; }
    public Dictionary<string, string> Args { get; private set; }

    public UniWebViewMessage(string rawMessage) : this()
    {
        RawMessage = rawMessage;
        Args = new Dictionary<string, string>();
        string rest = rawMessage ?? "";
        int sep = rest.IndexOf("://", StringComparison.Ordinal);
        Scheme = sep < 0 ? "" : rest.Substring(0, sep);
        if (sep >= 0) rest = rest.Substring(sep + 3);
        int q = rest.IndexOf('?');
        string query = q < 0 ? "" : rest.Substring(q + 1);
        Path = Uri.UnescapeDataString(q < 0 ? rest : rest.Substring(0, q)).TrimEnd('/');
        foreach (var pair in query.Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
            Args[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
        }
    }
}

// Stand-in for UniWebViewNativeResultPayload (UniWebView web view plugin): the result of a script call.
public class UniWebViewNativeResultPayload
{
    public string resultCode;
    public string data;
    public UniWebViewNativeResultPayload(string resultCode, string data) { this.resultCode = resultCode; this.data = data; }
}
