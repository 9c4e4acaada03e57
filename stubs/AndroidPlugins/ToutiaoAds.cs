// Stand-in for the game's Android plug-in com.quararix.toutiaoads.Ads (rewarded and full-screen video ads): every load succeeds at once and every ad is zero seconds long, watched to the end with the reward verified.
using UnityEngine;

namespace AndroidPlugins
{
    public class ToutiaoAds
    {
        const string Target = "ThirdPartTTAds";
        string rewardId = "", fullId = "";
        bool rewardLoaded, fullLoaded;

        static void Send(string method, string arg) { AndroidPluginHost.UnitySendMessage(Target, method, arg); }

        public void InitSDK(string appId, string rewardVideoId, string fullScreenVideoId)
        {
            rewardId = rewardVideoId ?? "";
            fullId = fullScreenVideoId ?? "";
            Debug.Log("[Ads plug-in] InitSDK " + appId);
            Send("onInitBack", appId + "|" + rewardId + "|" + fullId);
        }

        public void LoadRewardVideo()
        {
            Send("onRewardVideoStartLoad", rewardId);
            rewardLoaded = true;
            Send("onRewardVideoCached", rewardId);
        }

        public void ShowRewardVideo()
        {
            if (!rewardLoaded) { Send("onVideoError", "-1|reward video not loaded"); return; }
            rewardLoaded = false;
            Debug.Log("[Ads plug-in] rewarded video shown (0 s) and watched to the end");
            Send("onRewardVideoShow", rewardId);
            Send("onRewardVideoComplete", rewardId);
            Send("onRewardVerify", "true|1|reward");
            Send("onRewardVideoClose", rewardId);
        }

        public void LoadFullScreenVideo()
        {
            Send("onFullScreenVideoStartLoad", fullId);
            fullLoaded = true;
            Send("onFullScreenVideoCached", fullId);
        }

        public void ShowFullScreenVideo()
        {
            if (!fullLoaded) { Send("onFullScreenError", "-1|full-screen video not loaded"); return; }
            fullLoaded = false;
            Debug.Log("[Ads plug-in] full-screen video shown (0 s)");
            Send("onFullScreenVideoShow", fullId);
            Send("onFullScreenVideoComplete", fullId);
            Send("onFullScreenVideoClose", fullId);
        }
    }
}
