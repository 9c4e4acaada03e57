// Stand-in for the game's Android plug-in com.quararix.ads.unitysdk.Unity2Android (AppLog analytics): prints and records every call it is sent.
using System.Collections.Generic;
using UnityEngine;

namespace AndroidPlugins
{
    public class Unity2Android
    {
        /// <summary>Every call received, as "method(arg, ...)", oldest first.</summary>
        public static readonly List<string> Sent = new List<string>();

        static void Record(string method, params object[] args)
        {
            var line = method + "(" + string.Join(", ", System.Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")";
            Sent.Add(line);
            Debug.Log("[AppLog plug-in] " + line);
        }

        public void AppLogInit(int aid, string appName, string channel) { Record("AppLogInit", aid, appName, channel); }
        public void OnAppLogEvent(string eventName, string paramsJson) { Record("OnAppLogEvent", eventName, paramsJson); }
        public void OnAppLogPause() { Record("OnAppLogPause"); }
        public void OnAppLogResume() { Record("OnAppLogResume"); }
        public void setAppLogRegister(string method, bool isSuccess) { Record("setAppLogRegister", method, isSuccess); }
        public void setAppLogPurchase(string contentType, string contentName, string contentId, int contentNum, string paymentChannel, string currency, bool isSuccess, int currencyAmount)
        {
            Record("setAppLogPurchase", contentType, contentName, contentId, contentNum, paymentChannel, currency, isSuccess, currencyAmount);
        }
        public void setAppLogUpdateLevel(int level) { Record("setAppLogUpdateLevel", level); }
        public void setAppLogUserUniqueID(string id) { Record("setAppLogUserUniqueID", id); }
    }
}
