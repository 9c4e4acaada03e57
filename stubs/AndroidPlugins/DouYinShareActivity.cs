// Stand-in for the game's Android plug-in com.quararix.douyinshare.MainActivity (screen recording and sharing to the DouYin app): this device cannot record and has no DouYin app, so it says so.
using UnityEngine;

namespace AndroidPlugins
{
    public class DouYinShareActivity
    {
        const string Target = "ThirdPartDouYinShare";
        static void Send(string method, string arg) { AndroidPluginHost.UnitySendMessage(Target, method, arg); }

        public bool CanRecord() { return false; }
        public string GetDouYinVideoDir() { return Application.persistentDataPath + "/DouYinVideo"; }

        public void StartRecord() { Send("RecordFail", "-1|screen recording not supported"); }
        public void StopRecord() { Send("RecordFail", "-1|screen recording not supported"); }
        public void PauseRecord() { Send("RecordFail", "-1|screen recording not supported"); }
        public void ResumeRecord() { Send("RecordFail", "-1|screen recording not supported"); }

        public void DouYinShareVideo(string path, string appName, string appDesc, string appId, string appUrl)
        {
            Debug.Log("[DouYin plug-in] share video " + path + " -> no DouYin app");
            Send("ShareFail", "-1|DouYin app not installed");
        }

        public void DouYinSharePic(AndroidJavaObject paths, string appName, string appDesc, string appId, string appUrl)
        {
            Debug.Log("[DouYin plug-in] share pictures -> no DouYin app");
            Send("ShareFail", "-1|DouYin app not installed");
        }
    }
}
