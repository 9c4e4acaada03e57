/*
 * Checks the game's services by running the example through ExampleRun.Run scripts and searching
 * the printed output: saving and reloading across runs that share a data directory, restoring a
 * record from an ExampleRun.Server onto a second directory, rewarded videos and their offline tip,
 * analytics and notification log lines, the activity web pages, the debug panel, and timed tips.
 * Between cuts one stretch out of the output so an assertion sees only one screen or log section.
 * Scripts that open the debug panel also pass Debug, since the panel is reached through that flag.
 */
using System.Text.RegularExpressions;
using Xunit;

// Step 11: the jobs of the services (saving, server sync, ads, analytics, notifications, web pages, debug panel, tips).
public class Step11ServicesTests
{
    const string Debug = "--debug";
    const string OpenDebug = "click UIDebug/btnSpeed (1)\n";

    /// <summary>
    /// Returns the text from the first occurrence of from up to, but not including, the next
    /// occurrence of to; for example, Between("a X b END c", "X", "END") gives "X b ".
    /// </summary>
    static string Between(string s, string from, string to)
    {
        int a = s.IndexOf(from);
        // A missing start marker fails the test here instead of raising an index error in
        // Substring.
        Assert.True(a >= 0, "missing: " + from);
        // The search starts after the whole start marker, so a to that occurs inside from cannot
        // end the stretch early.
        int b = s.IndexOf(to, a + from.Length);
        // If there is no end marker, the rest of the output is returned.
        return b < 0 ? s.Substring(a) : s.Substring(a, b - a);
    }

    [Fact]
    public void QuittingSavesThePlayerDataAndTheNextStartLoadsIt()
    {
        string dir = ExampleRun.NewDataDir();
        // The second run shares the directory, so it only sees the bought car if the first run
        // saved it.
        ExampleRun.Run("wait 6\nclick btnOneKeyBuy", dir);
        string output = ExampleRun.Run("wait 6\nscreen", dir);
        // 20k start minus the first car's price of 100 gives 19.9k.
        Assert.Contains("Text_gold_num = 19.9k", output);
        Assert.Contains("otherPar/1/lv_bg/lv_text = 1", output); // the bought car, in the guide's merge step
    }

    [Fact]
    public void ANewDeviceGetsTheServersRecordAndKeepsIt()
    {
        // The two directories act as two devices that share only the server.
        string a = ExampleRun.NewDataDir(), b = ExampleRun.NewDataDir();
        using (var server = new ExampleRun.Server())
        {
            // A merge advances four merge tasks; cars 1 and 2 are bought once each.
            ExampleRun.Run("wait 6\n" + OpenDebug + "click btns/guideBtn\nclick btnOneKeyBuy\nwait 1\ndrag gunsNode/1/gun_Icon gunsNode/0/gun_Icon\nwait 1\n" +
                "click getButton\n" + OpenDebug + "type InputField_level 5\ntype InputField_diamond 77\ntype InputField_car 4\nclick btns/yesBtn\n" +
                "click btnShop\nwait 0.5\nclick Content/1/UIShopButton", a, server.Base, Debug);
            ExampleRun.Run("wait 6", a, server.Base); // the next start uploads the record
            // Offline, the upload on a pause fails, so the server keeps the record.
            ExampleRun.Run("wait 6\nnet off\n" + OpenDebug + "type InputField_diamond 99\nclick btns/yesBtn\npause\nwait 2", a, server.Base, Debug);
            string restored = ExampleRun.Run("wait 6\nscreen\nclick SettingsBtn\nscreen\nclick UISettings/Content/ClosBtn\nclick TaskBtn\nwait 0.5\nscreen\n" +
                "click UITask/Content/CloseBtn\nclick btnShop\nwait 0.5\nscreen", b, server.Base);
            Assert.Contains("UISettings/Content/nameValue = Player100001", restored); // the login's name and ID
            Assert.Contains("UISettings/Content/IdValue = 100001", restored);
            Assert.Contains("img_LvExp_res_bg/Level = 5", restored);
            Assert.Contains("Text_diamond_num = 77", restored);
            // 20000 − 100 for the one-key buy − 250 for the shop car = 19650, shown as 19.65k.
            Assert.Contains("Text_gold_num = 19.65k", restored);
            Assert.Contains("gunsNode/0/lv_bg/lv_text = 2", restored);
            Assert.Contains("Content/0/Slider/count = (1/10)", restored);
            // 267.5 is 250 × 1.07.
            Assert.Contains("Content/1/UIShopButton/priceText = 267.5", restored); // 250 before a buy
        }
        // The server is gone by now, so the restored record must have been saved on device b.
        string offline = ExampleRun.Run("wait 6\nscreen", b);
        Assert.Contains("img_LvExp_res_bg/Level = 5", offline);
        Assert.Contains("gunsNode/0/lv_bg/lv_text = 2", offline);
    }

    [Fact]
    public void AWatchedVideoPaysAndCountsAndAMissingOneShowsItsTip()
    {
        string output = ExampleRun.Run("wait 6\nclick btns/btnSpeed\nclick Content/VideoBtn\nscreen\nclick TaskBtn\nscreen\n" +
            "click UITask/Content/CloseBtn\nnet off\nclick UISpeed/Content/VideoBtn\nscreen");
        Assert.Contains("[Ads plug-in] rewarded video shown", output);
        // Only the screen after the video's end line is checked, so the countdown read is the paid
        // one.
        string paid = Between(output, "watched to the end", "-- screen end");
        Assert.Contains("UISpeed/Content/Slider/Text = 02:00", paid);
        Assert.Contains("Content/1/Slider/count = (1/3)", Between(output, "UITask/Content/", "-- screen end"));
        // The last DiamondBtn line belongs to the final, offline screen.
        string offline = output.Substring(output.LastIndexOf("UISpeed/Content/DiamondBtn"));
        Assert.Contains("UITips/bg/TitleText = No network", offline);
        Assert.Contains("UISpeed/Content/Slider/Text = 02:00", offline); // 04:00 if it had paid
    }

    [Fact]
    public void AnalyticsEventsReachTheirSdks()
    {
        string dir = ExampleRun.NewDataDir();
        string first = ExampleRun.Run("wait 6", dir);
        Assert.Contains("[AppLog plug-in] AppLogInit(158435, qmpy3d, Main)", first);
        Assert.Contains("TalkingDataGA.OnEvent first_start_loading", first);
        Assert.Contains("TalkingDataGA.OnEvent first_enter_game", first);
        Assert.Contains("[AppLog plug-in] OnAppLogEvent(gt_log_in, {\"lev\":1})", first);
        // The second start uses the same directory, so the first-start events must not repeat.
        string second = ExampleRun.Run("wait 6", dir);
        Assert.Contains("TalkingDataGA.OnEvent Start_Loading", second);
        Assert.DoesNotContain("first_start_loading", second);
    }

    [Fact]
    public void PausingSchedulesTheNotificationsAndResumingClearsThem()
    {
        string output = ExampleRun.Run("wait 6\npause\nresume");
        // Starting at the login event keeps earlier lines out of the match.
        string paused = output.Substring(output.IndexOf("OnAppLogEvent(gt_log_in"));
        // The regex fixes the order: the coins notification, then the free-spin one, then the
        // clearing on resume.
        Assert.Matches(new Regex(@"scheduled .* Game: Your garage earned \S+ coins[\s\S]*scheduled .* Game: Your free spins are ready[\s\S]*\[Notification plug-in\] cleared"), paused);
    }

    [Fact]
    public void TheActivityPageCreditsDiamondsAndTheEventPageCloses()
    {
        // The token for the get-gem callback is encrypted with the same key the page's own token
        // is read with below.
        string gem = AESHelper.AesEncrypt("join_count=2&chip_count=3&diamond_count=50", "YOUR_16_CHAR_KEY");
        using (var server = new ExampleRun.Server())
        {
            string output = ExampleRun.Run("wait 6\n" + OpenDebug + "type InputField_AdCoinNum 5\nclick btns/yesBtn\n" + OpenDebug +
                "click btns/WebViewBtn\nscreen\nweb uniwebview://get-gem?token=" + gem + "\nweb close\nwait 3\nscreen\n" +
                OpenDebug + "click btns/WebViewBtn\nclick UIWebView/Content/CloseBtn\nclick leftExpandNode/ScreencapBtn\nweb close", null, server.Base, Debug);
            // Each opening of the activity page logs its URL; the first capture is from before the
            // callback and the second from after it.
            var urls = Regex.Matches(output, @"url=https://activity\.example/game_channel/enjoy-drift\?token=([^,\s]+),");
            // chip_count=5 comes from the debug panel's ad-coin field, and join_count is still 0.
            Assert.Equal("user_id=0f6b1c2d3e4f5061728394a5b6c7d8e9&package_name=com.example.mergecar.app&chip_count=5&join_count=0",
                AESHelper.AesDecrypt(urls[0].Groups[1].Value, "YOUR_16_CHAR_KEY"));
            // Worked numbers: 5 chips − 3 spent = 2, and join_count takes the callback's 2.
            Assert.EndsWith("&chip_count=2&join_count=2", AESHelper.AesDecrypt(urls[1].Groups[1].Value, "YOUR_16_CHAR_KEY")); // 3 chips spent
            Assert.Contains("UIWebView/Content/TitleLabel = Drift contest", output);
            // The last coin line starts the final screen, taken after the web view closed.
            string closed = Between(output.Substring(output.LastIndexOf("Text_gold_num")), "Text_gold_num", "-- screen end");
            // The 50 diamonds are the callback's diamond_count.
            Assert.Contains("Text_diamond_num = 50", closed);
            Assert.DoesNotContain("UIWebView", closed);
            Assert.Matches("\"opType\":\"CHIP\".*\"join_count\":2,\"join_state\":1", output);
            Assert.Contains("Http Back:{\"result\":{\"STATE\":\"success\"}}", output);
            Assert.Contains("url=https://events.example/game_event/activity?device_id=0f6b1c2d3e4f5061728394a5b6c7d8e9", output);
            Assert.Contains("关闭录屏网页界面", output); // UIScreencapWebView closes with the web view
        }
    }

    [Fact]
    public void TheDebugPanelSetsValuesSkipsTheGuideAndClearsData()
    {
        using (var server = new ExampleRun.Server())
        {
            string dir = ExampleRun.NewDataDir();
            // The first Yes tap, with "abc" in the diamond field, should change nothing, which the
            // first screen checks.
            string output = ExampleRun.Run("wait 6\n" + OpenDebug + "click btns/guideBtn\n" + OpenDebug +
                "type InputField_diamond abc\nclick btns/yesBtn\nscreen\ntype InputField_diamond 77\ntype InputField_cion 1.5k\n" +
                "type InputField_level 5\ntype InputField_stage 4\ntype InputField_MultiCarNum 2\ntype InputField_car 6\n" +
                "click btns/yesBtn\nwait 1\nscreen\nclick btnShop\nscreen\nclick UIShop/Content/CloseBtn\n" +
                OpenDebug + "click btns/clearBtn\nclick CleanDataTips/yesBtn", dir, server.Base, Debug);
            Assert.Contains("TalkingDataGA.OnEvent finish_guide", output);
            Assert.Contains("Text_diamond_num = 0", Between(output, "UIRoot", "-- screen end")); // "abc" kept Yes disabled
            // The output is cut at the "Coin:1.5k" line, so only what follows the applied values
            // is checked.
            string set = output.Substring(output.IndexOf("Coin:1.5k"));
            Assert.Contains("Text_gold_num = 1.5k", set);
            Assert.Contains("Text_diamond_num = 77", set);
            Assert.Contains("img_LvExp_res_bg/Level = 5", set);
            Assert.Contains("centerNode/btnFight/LevelText = Level 4", set);
            Assert.Contains("centerNode/btnMatch/content/LevelText = Level 2", set);
            Assert.Contains("UIShop/Content/Car/ScrollView/Viewport/Content/1/UIShopButton/priceText = 250", set); // car 2 unlocked
            Assert.DoesNotContain("UIGuide", set);
            // The same directory and server are reused, so a fresh player here shows that the
            // clear reached both.
            string fresh = ExampleRun.Run("wait 6\nscreen", dir, server.Base, Debug);
            Assert.Contains("\"playerName\":\"Player100002\"", fresh); // the server's record was cleared
            Assert.Contains("UIGuide/bgImg/Text = Tap to start", fresh);
            Assert.Contains("Text_gold_num = 20k", fresh);
        }
    }

    [Fact]
    public void TipsAndHintsCloseOnTheirTimers()
    {
        // The free spin's prize hint is checked after the wheel closes and again 3 seconds later;
        // the offline video tip is checked at once and again 1.5 seconds later.
        string output = ExampleRun.Run("wait 6\n" + OpenDebug + "click btns/guideBtn\n" + OpenDebug + "type InputField_level 5\n" +
            "click btns/yesBtn\nclick rightTopNode/SpinBtn\nclick Content/Button2\nwait 8\nclick UIWheelsurf/Content/CloseBtn\nscreen\n" +
            "wait 3\nscreen\nnet off\nclick btns/btnSpeed\nclick UISpeed/Content/VideoBtn\nscreen\nwait 1.5\nscreen", null, null, Debug);
        string[] screens = ExampleRun.Screens(output);
        Assert.Contains("UIScreenHint/Text = ", screens[0]); // the spin's prize
        Assert.DoesNotContain("UIScreenHint", screens[1]);
        Assert.Contains("UITips/bg/TitleText = No network", screens[2]);
        Assert.DoesNotContain("UITips", screens[3]);
    }
}
