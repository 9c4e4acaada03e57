// Stand-in for UnityEngine.WWW and UnityEngine.Network (Unity engine): real HTTP on a background thread, failing while the device is not
// reachable; GAME_WEB_BASE redirects every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// GET, or POST when postData is given. Wait with `yield return www` (keepWaiting while !isDone).
    /// When the environment variable GAME_WEB_BASE is set (e.g. http://127.0.0.1:8099) it replaces the scheme, host
    /// and port of every URL; path and query are kept.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        volatile bool done;
        readonly Thread fetch;
        readonly int startFrame = Time.frameCount;
        readonly bool reachable = EngineHost.InternetReachability != NetworkReachability.NotReachable;
        string errorText;
        byte[] body = new byte[0];

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var target = Redirect(url);
            fetch = new Thread(() => Fetch(target, postData, headers)) { IsBackground = true };
            fetch.Start();
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        // From the frame after the request on, a wait on it waits for the reply (up to 10 s), so a script's frames
        // meet replies at the same frame on every run.
        public override bool keepWaiting { get { if (!done && Time.frameCount > startFrame) fetch.Join(10000); return !done; } }
        public string error { get { return done ? errorText : null; } }
        public byte[] bytes { get { return done ? body : new byte[0]; } }
        public string text
        {
            get
            {
                if (!done) return "";
                int skip = body.Length >= 3 && body[0] == 0xEF && body[1] == 0xBB && body[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(body, skip, body.Length - skip);
            }
        }

        static string Redirect(string url)
        {
            var baseUrl = Environment.GetEnvironmentVariable("GAME_WEB_BASE");
            Uri u;
            if (string.IsNullOrEmpty(baseUrl) || !Uri.TryCreate(url, UriKind.Absolute, out u)) return url;
            return baseUrl.TrimEnd('/') + u.PathAndQuery;
        }

        void Fetch(string target, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                // A device without network fails every request, as a failed name lookup does.
                if (!reachable) throw new WebException("Cannot resolve destination host", WebExceptionStatus.NameResolutionFailure);
                var req = (HttpWebRequest)WebRequest.Create(target);
                req.Method = postData != null ? "POST" : "GET";
                if (postData != null) req.ContentType = "application/x-www-form-urlencoded";
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
                        else if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) req.UserAgent = h.Value;
                        else if (string.Equals(h.Key, "Accept", StringComparison.OrdinalIgnoreCase)) req.Accept = h.Value;
                        else req.Headers[h.Key] = h.Value;
                    }
                if (postData != null)
                {
                    req.ContentLength = postData.Length;
                    using (var s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException we)
                {
                    resp = we.Response as HttpWebResponse;
                    if (resp == null) throw;
                    errorText = (int)resp.StatusCode + " " + resp.StatusDescription;
                }
                using (resp)
                using (var rs = resp.GetResponseStream())
                using (var ms = new MemoryStream())
                {
                    rs.CopyTo(ms);
                    body = ms.ToArray();
                }
            }
            catch (Exception e)
            {
                errorText = e.Message;
                body = new byte[0];
            }
            done = true;
        }

        const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        /// <summary>Unity's URL escaping: UTF-8, space as '+', reserved and non-ASCII bytes as %XX.</summary>
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(s))
            {
                if (b == (byte)' ') sb.Append('+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("X2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress
        {
            get
            {
                try
                {
                    foreach (var a in Dns.GetHostAddresses(Dns.GetHostName()))
                        if (a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a)) return a.ToString();
                }
                catch (SocketException) { }
                return "127.0.0.1";
            }
        }
        public string guid { get { return Network.playerGuid; } }
    }

    public static class Network
    {
        internal static readonly string playerGuid = Guid.NewGuid().ToString("N");
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }
}
