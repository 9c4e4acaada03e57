/*
 * Drives the example game through scripted runs, each a newline-separated list of click, wait,
 * type, drag, net and screen commands given to ExampleRun.Run, and asserts on the text the run
 * prints. Tests that touch sign-in, the wheel or the ranks wrap the run in an ExampleRun.Server
 * and pass its Base as the web address. DebugSetup needs the --debug argument to reach the debug
 * panel, so every script that uses it passes that flag. The assertions index the screen dumps in
 * the order of the script's screen commands.
 */
using System;
using System.Linq;
using Xunit;

// The side features run from the example as a player would; `type PATH x` on a red dot tells
// whether it is shown ("no active object at PATH" when it is not).
public class Step10SideTests
{
    // The game's own debug panel (--debug): skip the guide, set the player level and diamonds.
    const string DebugSetup = "click UIDebug/btnSpeed (1)\nwait 1\nclick guideBtn\nwait 1\nclick UIDebug/btnSpeed (1)\nwait 1\n" +
        "type InputField_level 3\ntype InputField_diamond 100\nclick yesBtn\nwait 1\n";


    /// <summary>
    /// The first screen is taken at level 1, before DebugSetup raises the level to 3, so the Time
    /// warp button and list can be checked on both sides of its opening level.
    /// </summary>
    [Fact]
    public void TheSidebarOpensItsPagesAndShowsTheTimeWarpFromItsLevel()
    {
        using (var server = new ExampleRun.Server())
        {
            // The sidebar is opened afresh before each of its buttons, so every page is reached
            // from the same starting state.
            string open = "click UIbroadside/Content/ShowBtn\nwait 0.5\n";
            // A new player holding some tokens, so that the sidebar offers Recycle.
            string dir = ExampleRun.NewDataDir();
            // The save file is written before the run so the game starts from it; every PlayerData
            // field other than iOwnDaiBi keeps its default.
            using (var file = System.IO.File.Create(System.IO.Path.Combine(dir, "PlayerData.data")))
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new PlayerData { iOwnDaiBi = 50 });
            string output = ExampleRun.Run("wait 6\ntype LoginBtn/loginRedPoint x\ntype TaskBtn/taskRedPoint x\n" + open + "screen\n" +
                DebugSetup + open + "click group_v/SettingsBtn\n" + open + "click group_v/LoginBtn\n" + open + "click group_v/TaskBtn\n" +
                open + "click group_v/TimeBtn\n" + open + "click group_v/recycleBtn\nwait 1\nscreen",
                dir, server.Base, "--debug");
            string[] s = ExampleRun.Screens(output);
            Assert.DoesNotContain("no active object at LoginBtn/loginRedPoint", s[0]); // not signed in today
            Assert.Contains("no active object at TaskBtn/taskRedPoint", s[0]);         // nothing to claim
            Assert.DoesNotContain("TimeBtn/time", s[0]);                               // level 1 < open_timeItem_level
            // Only two screens are taken, so the second must still hold every page opened since;
            // the assertions expect earlier pages to stay open beneath later ones.
            Assert.Contains("UISettings/Content/TitleLabel = Settings", s[1]);
            Assert.Contains("UISignIn/Content/TitleLabel = Daily sign in", s[1]);
            Assert.Contains("UITask/Content/TitleLabel = Tasks", s[1]);
            Assert.Contains("UIFeedback/Content/TitleLabel = Recycle", s[1]);
            Assert.Contains("UITimeItem/Content/TitleLabel = Time warp", s[1]);
            // At level 3 the first Time warp entry is the one-hour warp.
            Assert.Contains("UITimeItem/Content/ScrollView/Viewport/Content/0/titleText = 1 hour warp", s[1]);
        }
    }

    [Fact]
    public void SigningInNeedsTheNetworkAndPaysTheDaysCoinsDoubledAfterAVideo()
    {
        using (var server = new ExampleRun.Server())
        {
            // The network is off for the sign-in tap and back on before the double button, so one
            // run covers both the refused and the paid sign-in.
            string output = ExampleRun.Run("wait 6\nclick LoginBtn\nwait 1\nnet off\nclick signInButton\nwait 0.5\nscreen\nnet on\n" +
                "click doubleButton\nwait 3\nscreen\nclick UISignIn/Content/CloseBtn\nwait 1\nclick TaskBtn\nwait 1\nscreen\n" +
                "type LoginBtn/loginRedPoint x", webBase: server.Base);
            string[] s = ExampleRun.Screens(output);
            Assert.Contains("UITips/bg/TitleText = No network", s[0]);
            // 20k is the coin balance a new player starts with; it is unchanged because the
            // offline sign-in paid nothing.
            Assert.Contains("UISignIn/UICurrency/MoneyText = 20k", s[0]);
            Assert.Contains("UISignIn/Content/panel/Item1/signedInFlag/txt = Signed", s[1]);
            Assert.Contains("UISignIn/Content/received2 = Signed in today", s[1]);
            Assert.Contains("UITask/UICurrency/MoneyText = 30k", s[2]);  // day 1: 5000 coins, doubled
            Assert.Contains("UITask/UICurrency/DiamondText = 0", s[2]);
            // The type line after the last screen lands in the output that follows it, read here
            // as s[3].
            Assert.Contains("no active object at LoginBtn/loginRedPoint", s[3]);

            // The server kept the sign-in: a fresh start on the same day finds today signed.
            string again = ExampleRun.Run("wait 6\nclick LoginBtn\nwait 1\nscreen", webBase: server.Base);
            Assert.Contains("UISignIn/Content/received2 = Signed in today", again);
        }
    }

    [Fact]
    public void TheWheelSpinsForDiamondsOrAFreeSpinPaysThePrizeAndGivesFreeSpinsBack()
    {
        using (var server = new ExampleRun.Server())
        {
            // Closing the prize popup between spins lets the next spin button be reached.
            string collect = "click UISpinReward/Content/Button1\nwait 1\n";
            string output = ExampleRun.Run("wait 6\n" + DebugSetup + "click rightTopNode/SpinBtn\nwait 1\nscreen\n" +
                "click UIWheelsurf/Content/Button1\nwait 3\nscreen\n" + collect + "click UIWheelsurf/Content/Button2\nwait 3\nscreen\n" +
                collect + "click UIWheelsurf/Content/infoBtn\nwait 1\nscreen\nclick UIWheelInfo/Content/CloseBtn\nwait 1800\nscreen",
                webBase: server.Base, extraArg: "--debug");
            string[] s = ExampleRun.Screens(output);
            Assert.Contains("UIWheelsurf/Content/num = Free spins: 3", s[0]);
            // The diamond spin button shows its price of 20.
            Assert.Contains("UIWheelsurf/Content/Button1/txt = 20", s[0]);
            // The diamond spin costs 20 of 100 diamonds; a diamond prize is paid on top.
            string prize = s[1].Split('\n').First(l => l.Contains("UISpinReward/Content/num = ")).Split('=')[1].Trim();
            // Worked numbers: 100 − 20 = 80 for any non-diamond prize; a 5-diamond prize gives 85
            // and a 20-diamond prize gives 100.
            string diamonds = prize == "You got 5 diamonds" ? "85" : prize == "You got 20 diamonds" ? "100" : "80";
            Assert.Contains(prize, new[] { "You got 2 hours of income", "Free cars are on the way", "Income x2 for 120 seconds",
                "Income x5 for 60 seconds", "You got 5 diamonds", "You got 20 diamonds" });
            Assert.Contains("Text_diamond_num = " + diamonds, s[1]);
            // The free spin lowers the count from 3 to 2 instead of spending diamonds.
            Assert.Contains("UIWheelsurf/Content/num = Free spins: 2", s[2]);
            Assert.Contains("UISpinReward/Content/TitleLabel = Spin", s[2]);
            Assert.Contains("UIWheelInfo/Content/items/item1(Clone)/txt1 = 20 diamonds", s[3]);
            Assert.Contains("UIWheelInfo/Content/items/item1(Clone)/txt2 = 5%", s[3]);
            // After 1800 seconds of game time the count is back to 3.
            Assert.Contains("UIWheelsurf/Content/num = Free spins: 3", s[4]);
        }
    }

    [Fact]
    public void VideosFinishADailyTaskWhoseRewardIsClaimedOnceAndTheDotsFollow()
    {
        string video = "click UISpeed/Content/VideoBtn\nwait 1\n";
        // Three videos fill "Watch 3 videos", so both red dots should show before anything is
        // claimed.
        string output = ExampleRun.Run("wait 6\nclick btnSpeed\nwait 1\n" + video + video + video +
            "type TaskBtn/taskRedPoint x\nclick TaskBtn\nwait 1\ntype Toggle/toggleRedPoint x\nscreen\nclick Content/0/Button\nwait 2\nscreen\n" +
            "type Content/2/Button x\ntype Toggle/toggleRedPoint x\ntype TaskBtn/taskRedPoint x");
        string[] s = ExampleRun.Screens(output);
        Assert.DoesNotContain("no active object at TaskBtn/taskRedPoint", s[0]);
        Assert.DoesNotContain("no active object at Toggle/toggleRedPoint", s[0]);
        Assert.Contains("UITask/Content/task/ScrollView/Viewport/Content/0/desc = Watch 3 videos", s[0]);
        Assert.Contains("Content/0/Slider/count = (3/3)", s[0]);
        // The claim clicks entry 0, yet the collected task is then found at entry 2, so the list
        // is expected to reorder after a claim.
        Assert.Contains("UITask/UICurrency/DiamondText = 5", s[1]);
        Assert.Contains("Content/2/GetTxt = Collected", s[1]);
        Assert.Contains("no active object at Content/2/Button", s[2]);
        Assert.Contains("no active object at Toggle/toggleRedPoint", s[2]);
        Assert.Contains("no active object at TaskBtn/taskRedPoint", s[2]);
    }

    [Fact]
    public void TheTabsSwitchTheTaskListsAndAFinishedAchievementIsClaimedOnce()
    {
        // Twenty videos finish the "Watch 20 videos" achievement on the Toggle1 tab.
        string videos = string.Concat(Enumerable.Repeat("click UISpeed/Content/VideoBtn\nwait 0.5\n", 20));
        string output = ExampleRun.Run("wait 6\nclick btnSpeed\nwait 1\n" + videos + "click TaskBtn\nwait 1\ntype Toggle1/toggleRedPoint x\n" +
            "click Content/Toggles/Toggle1\nwait 0.5\nscreen\nclick Content/Other/ScrollView/Viewport/Content/0/Button\nwait 2\n" +
            "click Content/Other/ScrollView/Viewport/Content/2/Button\nwait 1\ntype Toggle1/toggleRedPoint x\nclick Content/Toggles/Toggle\nwait 0.5\nscreen");
        string[] s = ExampleRun.Screens(output);
        Assert.DoesNotContain("no active object at Toggle1/toggleRedPoint", s[0]);
        Assert.Contains("UITask/Content/Other/ScrollView/Viewport/Content/0/desc = Watch 20 videos", s[0]);
        // Only the selected tab's list is shown, so no daily task lines appear while the
        // achievements are open.
        Assert.DoesNotContain("UITask/Content/task/", s[0]);
        Assert.Contains("no active object at Content/Other/ScrollView/Viewport/Content/2/Button", s[1]);
        Assert.Contains("UITask/UICurrency/DiamondText = 30", s[1]);
        Assert.Contains("no active object at Toggle1/toggleRedPoint", s[1]);
        Assert.Contains("UITask/Content/task/ScrollView/Viewport/Content/0/desc = Watch 3 videos", s[1]);
        Assert.DoesNotContain("UITask/Content/Other/", s[1]);
    }

    [Fact]
    public void AMergeAdvancesTheMergeTasks()
    {
        // The one-key buy places a car beside the first, and dragging slot 1 onto slot 0 makes
        // exactly one merge.
        string output = ExampleRun.Run("wait 6\nclick UIDebug/btnSpeed (1)\nwait 1\nclick btns/guideBtn\nwait 1\nclick bottomNode/btns/btnOneKeyBuy\nwait 1\n" +
            "drag gunsNode/1/gun_Icon gunsNode/0/gun_Icon\nwait 1\nclick TaskBtn\nwait 0.5\nscreen", extraArg: "--debug");
        Assert.Contains("Content/0/desc = Merge cars 10 times", output);
        Assert.Contains("Content/0/Slider/count = (1/10)", output);
    }

    [Fact]
    public void TheRankListsComeFromTheServerWithTheOwnPlaceAndACountdownAndAreCached()
    {
        using (var server = new ExampleRun.Server())
        {
            // Closing the ranks and waiting 60 seconds before reopening lets the countdown be
            // checked for movement and the cache for reuse.
            string output = ExampleRun.Run("wait 6\nclick rightTopNode/RankBtn\nwait 2\nscreen\nclick Toggle1/Background\nwait 2\nscreen\n" +
                "click UIRank/Content/CloseBtn\nwait 60\nclick rightTopNode/RankBtn\nwait 2\nscreen",
                webBase: server.Base, extraArg: "--debug");
            string[] s = ExampleRun.Screens(output);
            Assert.Contains("UIRank/Content/panel1/ScrollView/Viewport/Content/0/nameTxt = Player100001", s[0]);
            Assert.Contains("UIRank/Content/panel1/ScrollView/Viewport/Content/0/numTxt = 0.00m", s[0]); // endless distance
            Assert.Contains("UIRank/Content/my/rank = 1", s[0]);
            // Matching only the prefix allows a few seconds of drift; 60 seconds later the same
            // countdown reads 08:5.
            Assert.Contains("UIRank/Content/refreshTime = Refresh in 09:5", s[0]);
            Assert.Contains("UIRank/Content/panel2/ScrollView/Viewport/Content/0/numTxt = Level 1", s[1]);
            Assert.Contains("UIRank/Content/my/num = Level 1", s[1]);
            Assert.Contains("UIRank/Content/refreshTime = Refresh in 08:5", s[2]);
            // Splitting on the marker gives one more piece than there are occurrences, so three
            // list views must make only two RANK requests.
            Assert.Equal(2, output.Split(new[] { "\"opType\":\"RANK\"" }, StringSplitOptions.None).Length - 1);
        }
    }
}
