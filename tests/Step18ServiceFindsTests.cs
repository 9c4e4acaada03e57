using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Step 18: the services' calls that no command of the start reaches (analytics resume, interstitial ads, a video
// closed offline, rank replies, notification quiet hours, the share bridge), made in the started game.
public class Step18ServiceFindsTests
{
    // The example in an application domain of its own (as ExampleInProcess), started with "wait 6"; a test then calls
    // the game's services there and runs frames.
    public sealed class Game : ExampleInProcess
    {
        public static Game Create(bool start = true)
        {
            var game = Create<Game>();
            if (start) game.Run("wait 6");
            return game;
        }

        public string Output { get { return output.ToString(); } }

        public string Resume()
        {
            AppLog.OnResume();
            var sent = AndroidPlugins.Unity2Android.Sent;
            return sent[sent.Count - 1];
        }

        public int ShowInterstitial()
        {
            int closed = 0;
            ThirdPartMgr.GetInstance().ShowInterstitialAd(() => closed++);
            EngineHost.Run(1f);
            return closed;
        }

        public bool WatchVideoThenLoseNetwork()
        {
            bool paid = false;
            ThirdPartMgr.GetInstance().ShowRewardedAd(r => paid = r);
            EngineHost.InternetReachability = NetworkReachability.NotReachable;
            EngineHost.Step(EngineHost.FixedStep);
            return paid;
        }

        public double RankReply(string reply)
        {
            bool called = false;
            RankMgr.GetInstance().GetRankDataByType(RankType.MapLevel, () => called = true);
            typeof(RankMgr).GetMethod("SuccessCallback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(RankMgr.GetInstance(), new object[] { reply });
            return called ? Global.gPlayerData.RankDataDic[RankType.MapLevel].result.ranks[0].score : -1;
        }

        // Pauses the app with the wheel's free spin due at `at`; gives the time of the spin notification.
        public DateTime SpinNotificationFor(DateTime at)
        {
            Global.gPlayerData.SpinRewardNum = Excel_Conf.GetConfigIntValue(Excel_Conf.SPIN_MaxTimes) - 1;
            Global.gPlayerData.SpinFreeTime = (float)(at - DateTime.Now).TotalSeconds;
            EngineHost.SendApplicationPause(true);
            return AndroidPlugins.MyNotifacation.Pending.Find(n => n.message.Contains("free spins")).at;
        }

        public bool StartRecording()
        {
            return DouYinShareMgr.GetInstance().StartRecordVideo();
        }
    }

    [Fact]
    public void AppLogResumeReachesThePluginsResume()
    {
        Assert.Equal("OnAppLogResume()", Game.Create().Resume());
    }

    [Fact]
    public void TheFirstInterstitialLoadsAndShows()
    {
        var game = Game.Create();
        Assert.Equal(1, game.ShowInterstitial());
        Assert.Contains("[Ads plug-in] full-screen video shown", game.Output);
    }

    [Fact]
    public void AVideoWatchedToItsEndPaysWhenTheNetworkDropsBeforeItCloses()
    {
        Assert.True(Game.Create().WatchVideoThenLoseNetwork());
    }

    [Fact]
    public void ARankReplyWithWholeScoresIsRead()
    {
        Assert.Equal(12, Game.Create().RankReply(
            "{\"result\":{\"STATE\":\"success\",\"type\":2,\"refreshRemainTime\":600,\"ranks\":[{\"name\":\"A\",\"score\":12,\"sort\":0}],\"mySort\":0}}"));
    }

    [Fact]
    public void ASpinDueInTheSmallHoursIsNotifiedAtNine()
    {
        DateTime three = DateTime.Today.AddHours(3);
        if (three < DateTime.Now.AddMinutes(1)) three = three.AddDays(1);
        DateTime at = Game.Create().SpinNotificationFor(three);
        Assert.Equal(three.Date.AddHours(9), at.AddSeconds(1), TimeSpan.FromSeconds(2));
    }

    [Fact]
    public void RecordingRightAfterTheShareBridgeIsMadeAsksTheDevice()
    {
        Assert.False(Game.Create(false).StartRecording()); // this device cannot record
    }
}
