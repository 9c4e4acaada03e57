/*
 * Drives the example as a player through settings and rename, the token recycle, car models and
 * the guide, checking the labels each screen command prints. SavedPlayer writes a PlayerData
 * object to PlayerData.data in a new data folder, so a run can begin at a later point in play.
 * ExampleRun.Screens splits the output at each screen end marker, so screens[i] is the i-th screen
 * printed.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

// Step 10, jobs 6-9: settings and rename, recycle, car models, the guide. Each runs the example as a player would.
public class Step10SettingsModelsGuideTests
{
    // A data folder holding the saved player data of a player who has got that far (the game loads it at start).
    static string SavedPlayer(Action<PlayerData> set)
    {
        string dir = ExampleRun.NewDataDir();
        var player = new PlayerData();
        set(player);
        using (var file = File.Create(Path.Combine(dir, "PlayerData.data")))
            new BinaryFormatter().Serialize(file, player);
        return dir;
    }

    [Fact]
    public void SettingsKeepTheSwitchesCopyTheIdAndRenameChecksThenRenames()
    {
        using (var server = new ExampleRun.Server())
        {
            // The same folder is given to the second run below, so that run starts from whatever
            // the first one saved.
            string dir = ExampleRun.NewDataDir();
            // The name is tried three times: empty ("too short"), "a-b!" ("letters and digits
            // only") and "Speedy_01", which is accepted even though it contains an underscore.
            string output = ExampleRun.Run("wait 6\nsleep 2\nwait 1\nclick SettingsBtn\nwait 1\nscreen\n" +
                "click PlaySound/Background/Checkmark\nclick Shake/Background/Checkmark\nclick copyBtn\nwait 1\n" +
                "click alterBtn\nwait 1\nclick yesBtn\nscreen\ntype InputField_name a-b!\nclick yesBtn\nscreen\n" +
                "type InputField_name Speedy_01\nclick yesBtn\nsleep 1\nwait 1\nscreen", dir, server.Base);
            string[] screens = ExampleRun.Screens(output);
            Assert.Contains("UISettings/Content/versions = Version 1.0.0", screens[0]);
            Assert.Contains("UISettings/Content/nameValue = Player100001", screens[0]);
            Assert.Contains("UISettings/Content/IdValue = 100001", screens[0]);
            Assert.Contains("[Clipboard plug-in] copied: 100001", output);
            Assert.Contains("UIRename/Content/Errordesc = The name is too short", screens[1]);
            Assert.Contains("UIRename/Content/Errordesc = Use letters and digits only", screens[2]);
            // The accepted rename appears in the output as a request with opType RENAME.
            Assert.Contains("\"opType\":\"RENAME\"", output);
            Assert.Contains("UISettings/Content/nameValue = Speedy_01", screens[3]);
            // After a successful rename the rename page is gone from the screen.
            Assert.DoesNotContain("UIRename/", screens[3]);

            // A fresh start from the same folder must show both switches OFF and the new name, so
            // these outlast a restart.
            output = ExampleRun.Run("wait 6\nsleep 2\nwait 1\nclick SettingsBtn\nwait 1\nscreen", dir, server.Base);
            Assert.Contains("PlaySound/Background/Checkmark/SoundLabel = OFF", output);
            Assert.Contains("Shake/Background/Checkmark/ShakeLabel = OFF", output);
            Assert.Contains("UISettings/Content/nameValue = Speedy_01", output);
        }
    }

    [Fact]
    public void RecycleTurnsTheWholeDaiBiBalanceIntoCoins()
    {
        string dir = SavedPlayer(p => p.iOwnDaiBi = 50);
        // The coin label takes a change 3 s (real time) after the last one at the soonest, so the player waits a little.
        string output = ExampleRun.Run("wait 6\nclick recycleBtn\nwait 1\nscreen\nsleep 3.5\nclick Content/yesBtn\nwait 3\nscreen", dir);
        string[] screens = ExampleRun.Screens(output);
        // 50 tokens at 100 coins each give 5000 coins, shown as 5k.
        Assert.Contains("UIFeedback/Content/Desc2 = 50 tokens give 5k coins", screens[0]); // daibi_recycle = 100
        Assert.Contains("Text_gold_num = 20k", screens[0]);
        // 20k plus 5k gives 25k, and the recycle button disappears once the balance is spent.
        Assert.Contains("Text_gold_num = 25k", screens[1]);
        Assert.DoesNotContain("recycleBtn", screens[1]);
    }

    [Fact]
    public void CarModelsUnlockByTheirConditionAndTheChosenOneAddsItsBuff()
    {
        // Three sign-in days open model 1 (offline money +6%, earnings +5%); model 8 opens after 5 videos, model 2 by merges.
        string dir = SavedPlayer(p => p.signInDays = 3);
        // Each video is one click followed by a 31 s wait, and the script repeats this five times.
        string video = "click items(Clone)/1/btnVideo\nwait 31\n";
        string output = ExampleRun.Run("wait 6\nscreen\nclick DFBBtn\nwait 1\nclick items/1/bg\nwait 1\ntype items/1/btnVideo x\nclick items(Clone)/1/bg\nwait 1\nscreen\n" +
            video + video + video + video + video + "screen\nclick btnClose\nwait 1\nclick DFBBtn\nwait 1\nscreen", dir);
        string[] screens = ExampleRun.Screens(output);
        Assert.Contains("leftTopNode/BUFF/value = Bonus 105%", screens[0]);
        Assert.Contains("rightTopNode/DFBBtn/name", screens[0]);
        // The first "type" targets items/1/btnVideo before the page's cloned items are used, so
        // the runner reports that no active object is at that path; the later clicks use the
        // items(Clone) path.
        Assert.Contains("no active object at items/1/btnVideo", screens[1]);
        Assert.Contains("UICarModel/Content/openDesc = Watch videos 0/5", screens[1]);
        // Splitting on the message gives one more part than the number of matches, so 6 parts
        // means 5 videos.
        Assert.Equal(5, output.Split(new[] { "rewarded video shown" }, StringSplitOptions.None).Length - 1);
        Assert.DoesNotContain("openDesc", screens[2]);
        // With model 8 open after five videos, its description is shown and the locked hint is
        // gone; the bonus is still 105% (100% plus model 1's 5%).
        Assert.Contains("UICarModel/Content/attGroup/attDesc = Endless coins +13%", screens[3]);
        Assert.Contains("leftTopNode/BUFF/value = Bonus 105%", screens[3]);
    }

    [Fact]
    public void TheGuideLeadsANewPlayerThroughFightRaceBuyAndMergeAndLaterShowsTheBin()
    {
        // The race shows its steering hints as the car nears each turn; a death starts it again, from its page.
        string output = ExampleRun.Run("wait 6\nscreen\nclick btnFight\nwait 6\nscreen\nclick FightButton\nwait 3.2\nscreen\nwait 1\nscreen\n" +
            "collide CarRoot/car_01(Clone) 2\nwait 4\nclick FightButton\nwait 3\ncollide CarRoot/car_01(Clone) 10\nwait 4\nclick RewardBtn\nwait 4\nscreen\n" +
            "click btnOneKeyBuy\nwait 2\nscreen\ndrag otherPar/1/gun_Icon otherPar/0/gun_Icon\nwait 2\nscreen");
        string[] screens = ExampleRun.Screens(output);
        Assert.Contains("UIGuide/bgImg/Text = Tap to start", screens[0]);
        // The click on FightButton must take effect while the guide is showing.
        Assert.DoesNotContain("nothing took: click FightButton", output);
        Assert.Contains("UIGuideFight/XinShouZhiDao/Text1 = Release to turn left", screens[1]);
        // The steering hints alternate as the car nears each turn: hold for right, then release
        // for left.
        Assert.Contains("UIGuide/bgImg/Text = Hold to turn right", screens[2]);
        Assert.Contains("UIGuide/bgImg/Text = Release to turn left", screens[3]);
        Assert.Contains("UIGuide/bgImg/Text = Tap to buy a car", screens[4]);
        Assert.Contains("UIGuide/bgImg/Text = Drag to merge", screens[5]);
        // Dragging the car at slot 1 onto slot 0 merges the two level-1 cars into a level-2 car at
        // slot 0, and the guide then closes.
        Assert.Contains("gunsNode/0/lv_bg/lv_text = 2", screens[6]);
        Assert.DoesNotContain("UIGuide/", screens[6]);
        // The last event is matched up to " {" because it is logged with extra data after its
        // name.
        foreach (string step in new[] { "finish_guide_1", "finish_guide_2", "finish_guide_3", "finish_guide {" })
            Assert.Contains("TalkingDataGA.OnEvent " + step, output);

        // A player past the guide, with the garage full of different cars, who leaves the screen alone is shown the bin.
        string dir = SavedPlayer(p =>
        {
            // Level 13, guide finished and twelve different car ids, so no two cars can merge.
            p.iPlayerLv = 13;
            p.iGuideId = GuideEnum.Complete;
            p.curItemCarId = new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
        });
        // The bin hint is expected only on the second screen, after the idle sleep and wait, not
        // at start.
        output = ExampleRun.Run("wait 6\nscreen\nsleep 5.5\nwait 3\nscreen", dir);
        screens = ExampleRun.Screens(output);
        Assert.DoesNotContain("UIGuide/", screens[0]);
        Assert.Contains("UIGuide/bgImg/Text = Drag a car here to recycle it", screens[1]);
    }
}
