/*
 * Drives the example as a player would, through scripts that ExampleRun.Run plays in a fresh game
 * with --debug, and checks what the screens print. Play puts SkipGuide in front of each script.
 * The `screen` commands print the UI, and Screens then cuts the output into one entry per
 * `screen`. ReadCoins adds a `screen` of its own, so Coins and the Screens indexes both count it.
 * SavedData and Copy build a player's save folder, so a run can start from saved data rather than
 * from a new game.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The main screen's jobs, run from the example as a player would. Each run first finishes the guide
// through the debug panel's skip button (--debug), as a tester does.
public class Step7MainScreenTests
{
    /// <summary>
    /// The wait 6 lets the game finish starting before the first click, and every Play run starts
    /// past the guide.
    /// </summary>
    internal const string SkipGuide = "wait 6\nclick UIDebug/btnSpeed (1)\nwait 1\nclick btns/guideBtn\nwait 1\n";
    // The task page's coin bar shows the exact balance (the main page's coin text refreshes at most
    // every 2 real seconds).
    const string ReadCoins = "click TaskBtn\nwait 0.1\nscreen\nclick UITask/Content/CloseBtn\n";

    /// <summary>
    /// Opens the debug panel, types VALUE into the input field FIELD and confirms. The tests set
    /// the coins to 0 this way just before a ReadCoins, so the reading holds only what was paid
    /// after that point.
    /// </summary>
    static string Debug(string field, string value)
    {
        return "click UIDebug/btnSpeed (1)\ntype " + field + " " + value + "\nclick btns/yesBtn\nwait 0.1\n";
    }

    /// <summary>
    /// Passing a null dataDir leaves the folder choice to ExampleRun.Run.
    /// </summary>
    static string Play(string script, string dataDir = null)
    {
        return ExampleRun.Run(SkipGuide + script, dataDir, null, "--debug");
    }

    /// <summary>
    /// One match per ReadCoins, in output order, kept as printed (for example "9k"), not parsed.
    /// </summary>
    static string[] Coins(string output)
    {
        return Regex.Matches(output, @"UITask/UICurrency/MoneyText = (\S+)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }

    // The screens printed by `screen`, in order (their "UIRoot/..." lines only).
    static string[] Screens(string output)
    {
        // Splitting on N markers gives N+1 pieces; Take(N) drops the text after the last marker,
        // since it belongs to no screen. With two `screen` commands the output splits into three
        // pieces, and only the first two are kept.
        return Regex.Split(output, "-- screen end").Take(Regex.Matches(output, "-- screen end").Count)
            .Select(chunk => string.Join("\n", chunk.Split('\n').Where(l => l.StartsWith("UIRoot/")))).ToArray();
    }

    [Fact]
    public void OneKeyBuyPlacesTheCheapestCarPaysItsPriceAndStopsAtAFullGarageOrTooFewCoins()
    {
        string output = Play(Debug("InputField_cion", "1000") +
            "click btnOneKeyBuy\nwait 0.1\nscreen\n" + ReadCoins +
            "click btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\nwait 0.1\nscreen\n" +
            Debug("InputField_cion", "50") + "drag gunsNode/0/gun_Icon btnTrash\nclick btnOneKeyBuy\nwait 0.1\nscreen\n");
        // Screens: s[0] is after the first buy, s[1] is ReadCoins, s[2] is after five more buys,
        // and s[3] is after the bin and one more buy with only 50 coins.
        string[] s = Screens(output);
        Assert.Contains("btnOneKeyBuy/content/text_price = 107", s[0]);
        Assert.Equal(2, Regex.Matches(s[0], "gunsNode/\\d/lv_bg/lv_text = 1").Count);
        // 1000 less the first car's price gives 900; the button then shows 107 for the next car.
        Assert.Equal("900", Coins(output)[0]);
        Assert.Equal(6, Regex.Matches(s[2], "gunsNode/\\d/lv_bg/lv_text = 1").Count);
        Assert.Contains("UITips/bg/TitleText = The garage is full", s[2]);
        // With 50 coins the buy fails, so the slot emptied by the bin stays empty.
        Assert.DoesNotContain("gunsNode/0/lv_bg", s[3]);
    }

    /// <summary>
    /// The garage starts with one car, so these five buys fill slots 0-5 with level-1 cars.
    /// </summary>
    const string FillGarage = "click btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\n";

    static string Merge(int from, int onto)
    {
        // The drag drops onto the other slot's icon, not onto the slot. The wait leaves time for
        // the merge to finish before the next command.
        return "drag gunsNode/" + from + "/gun_Icon gunsNode/" + onto + "/gun_Icon\nwait 1\n";
    }

    [Fact]
    public void MergingTwoEqualCarsGivesTheNextCarAndExperienceUpToTheLevelUpReward()
    {
        string collect = "click UINewCar/Content/group_v/getButton\n";
        // Trace: 0 onto 1 gives Lv.2 in slot 1, and the new-car page opens. Merging 2 onto 3 and 4
        // onto 5 gives two more Lv.2 cars, and 1 onto 3 gives Lv.3 in slot 3. Four buys refill the
        // emptied slots. The last merge opens the player level-up page, and closing it adds its 7
        // diamonds.
        string output = Play(FillGarage + Merge(0, 1) + "screen\n" + collect +
            Merge(2, 3) + Merge(4, 5) + Merge(1, 3) + collect +
            "click btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\n" + Merge(0, 1) + "screen\n" +
            "click UILevelUp/Content/group_v/CloseBtn\nwait 2\nscreen\n");
        string[] s = Screens(output);
        Assert.Contains("gunsNode/1/lv_bg/lv_text = 2", s[0]);
        Assert.DoesNotContain("gunsNode/0/lv_bg", s[0]);
        Assert.Contains("UINewCar/Content/name = Lv.2 Car 2", s[0]);
        Assert.Contains("gunsNode/3/lv_bg/lv_text = 3", s[1]);
        Assert.Contains("UILevelUp/Content/Image/Level = 2", s[1]);
        Assert.Contains("UILevelUp/Content/RawardGroup/Raward_3/Num = +7", s[1]);
        Assert.Contains("img_LvExp_res_bg/Level = 2", s[2]);
        Assert.Contains("Text_diamond_num = 7", s[2]);
        Assert.DoesNotContain("UILevelUp", s[2]);
    }

    [Fact]
    public void DraggingACarOntoAnEmptySlotMovesItAndOntoAnotherLevelSwapsThem()
    {
        // The first drag targets the empty slot 4 itself, not an icon. The second drag moves a
        // Lv.1 car onto the Lv.2 car made by Merge(0, 1), so the two cars swap places.
        string output = Play("drag gunsNode/0/gun_Icon gunsNode/4\nwait 0.5\nscreen\n" +
            "click btnOneKeyBuy\n" + FillGarage + Merge(0, 1) + "click UINewCar/Content/group_v/getButton\n" +
            "drag gunsNode/2/gun_Icon gunsNode/1/gun_Icon\nwait 0.5\nscreen\n");
        string[] s = Screens(output);
        Assert.Contains("gunsNode/4/lv_bg/lv_text = 1", s[0]);
        Assert.DoesNotContain("gunsNode/0/lv_bg", s[0]);
        Assert.Contains("gunsNode/1/lv_bg/lv_text = 1", s[1]);
        Assert.Contains("gunsNode/2/lv_bg/lv_text = 2", s[1]);
    }

    [Fact]
    public void TheBinPaysTheSellPriceAndAsksFirstForTheLastCar()
    {
        // A format template, where {0} is the slot to drop into the bin.
        string bin = "wait 0.1\ndrag gunsNode/{0}/gun_Icon btnTrash\nwait 0.1\n";
        // The coins are zeroed before slot 5 goes, so the first reading (30) is one Lv.1 sell.
        // Dropping the last car (slot 1, Lv.2) opens a confirmation and keeps the car. After
        // another zeroing, EntryButton sells it for 75 and leaves the garage empty.
        string output = Play(FillGarage + Merge(0, 1) + "click UINewCar/Content/group_v/getButton\n" +
            string.Format(bin, 2) + string.Format(bin, 3) + string.Format(bin, 4) +
            Debug("InputField_cion", "0") + string.Format(bin, 5) + ReadCoins +
            string.Format(bin, 1) + "screen\n" + Debug("InputField_cion", "0") +
            "click UIRecycle/Content/EntryButton\nwait 0.5\nscreen\n" + ReadCoins);
        string[] s = Screens(output);
        Assert.Equal("30", Coins(output)[0]);
        Assert.Contains("UIRecycle/Content/Icon/level = Lv.2", s[1]);
        Assert.Contains("gunsNode/1/lv_bg/lv_text = 2", s[1]);
        Assert.DoesNotContain("gunsNode/", s[2]);
        Assert.DoesNotContain("UIRecycle", s[2]);
        Assert.Equal("75", Coins(output)[1]);
    }

    [Fact]
    public void EachCarPaysOnItsTimerAndTheSpeedUpDoublesTheIncome()
    {
        // One buy gives two cars of 1 coin/s, so 9 s pays 18 coins; with the video boost, 9 s pays
        // 36. The diamond boost then spends all 3 diamonds and shows a time of 03:4x on its
        // slider.
        string output = Play("click btnOneKeyBuy\nwait 0.1\nscreen\n" + Debug("InputField_cion", "0") + "wait 9\n" + ReadCoins +
            "click btnSpeed\nclick UISpeed/Content/VideoBtn\nclick UISpeed/Content/ClosBtn\nwait 1\nscreen\n" +
            Debug("InputField_cion", "0") + "wait 9\n" + ReadCoins +
            Debug("InputField_diamond", "3") + "click btnSpeed\nclick UISpeed/Content/DiamondBtn\nwait 1.5\nscreen\n");
        string[] s = Screens(output);
        Assert.Contains("Text_earn_speed = 2Speed", s[0]);
        Assert.Contains("SpeedBUFF/value = x100%", s[0]);
        Assert.Equal("18", Coins(output)[0]);
        Assert.Contains("Text_earn_speed = 4Speed", s[2]);
        Assert.Contains("SpeedBUFF/value = x200%", s[2]);
        Assert.Contains("btnSpeed/ShopText = 02:00", s[2]);
        Assert.Equal("36", Coins(output)[1]);
        // s[1] and s[3] are the ReadCoins screens, so the diamond boost's screen is s[4].
        Assert.Contains("UISpeed/Content/Slider/Text = 03:4", s[4]);
        Assert.Contains("Text_diamond_num = 0", s[4]);
    }

    [Fact]
    public void TheNewCarVideoRewardFliesItsDiamondsInAndThenClosesThePage()
    {
        // At 0.1 s the page shows 9 diamonds while the balance still reads 0; 2 s later the
        // balance is 9 and the page is gone.
        string output = Play(FillGarage + Merge(0, 1) + "click UINewCar/Content/group_v/videoButton\nwait 0.1\nscreen\nwait 2\nscreen\n");
        string[] s = Screens(output);
        Assert.Contains("UINewCar/Content/d_icon/d_num = 9", s[0]);
        Assert.Contains("Text_diamond_num = 0", s[0]);
        Assert.Contains("Text_diamond_num = 9", s[1]);
        Assert.DoesNotContain("UINewCar", s[1]);
    }

    [Fact]
    public void TimedGiftBoxesLandInFreeSlotsAndOpenOnAClickOrByThemselvesAndTheAirdropOpensItsPage()
    {
        // A slot freed by the bin stays empty until a box lands in it. After 30 s, a click on slot
        // 5 shows a car there. Slot 4 is still empty 2 s after its bin, yet shows a car 11 s later
        // with no click. Setting the level to 3 makes the FreeCars button available.
        string output = Play(FillGarage + "drag gunsNode/5/gun_Icon btnTrash\nwait 30\nscreen\nclick gunsNode/5\nwait 0.1\nscreen\n" +
            "drag gunsNode/4/gun_Icon btnTrash\nwait 2\nscreen\nwait 11\nscreen\n" +
            Debug("InputField_level", "3") + "click leftExpandNode/FreeCars\nwait 0.5\nscreen\n");
        string[] s = Screens(output);
        Assert.DoesNotContain("gunsNode/5/lv_bg", s[0]);
        Assert.Contains("gunsNode/5/lv_bg/lv_text", s[1]);
        Assert.DoesNotContain("gunsNode/4/lv_bg", s[2]);
        Assert.Contains("gunsNode/4/lv_bg/lv_text", s[3]);
        Assert.Contains("UIFreeBonus/Content/TitleLabel = Free bonus", s[4]);
    }

    [Fact]
    public void ABuyMayOfferAFreeLevelUpThatTheVideoGives()
    {
        string loop = "";
        // Each pass frees slot 5 before buying, so every buy has room, and it prints screens
        // before and after the video click. Thirty passes let the offer turn up in at least one of
        // them.
        for (int i = 0; i < 30; i++)
            loop += "drag gunsNode/5/gun_Icon btnTrash\nclick btnOneKeyBuy\nwait 0.1\nscreen\nclick UIFreeUp/Content/VideoButton\nwait 0.1\nscreen\n";
        // A million coins keeps any of the 30 buys from failing for lack of coins.
        string output = Play(Debug("InputField_car", "7") + Debug("InputField_cion", "1000000") + FillGarage + loop);
        string[] s = Screens(output);
        // s[offer + 1] is the screen taken after that pass's VideoButton click.
        int offer = Array.FindIndex(s, x => x.Contains("UIFreeUp/Content/TitleLabel = Free upgrade"));
        Assert.True(offer >= 0);
        string level = Regex.Match(s[offer], @"UIFreeUp/Content/NextIcon/Lv = Lv\.(\d+)").Groups[1].Value;
        Assert.Contains("gunsNode/5/lv_bg/lv_text = " + level, s[offer + 1]);
        Assert.DoesNotContain("UIFreeUp", s[offer + 1]);
    }

    // A data folder saved on a pause after SCRIPT, then changed through the game's own PlayerData, as
    // the player's saved data would be (the test can't wait out real time or race for it).
    static string SavedData(string script, Action<PlayerData> change)
    {
        string dir = ExampleRun.NewDataDir();
        // The pause makes the game save, and the 5 s wait gives the save time to land in dir.
        Play(script + "pause\nwait 5\n", dir);
        string old = UnityEngine.EngineHost.PersistentDataPath;
        // Points the game's data path at dir only for this load, then restores the old path.
        UnityEngine.EngineHost.PersistentDataPath = dir;
        var data = new PlayerData();
        Tools.StorageTool.LoadClassFromLocal(ref data);
        UnityEngine.EngineHost.PersistentDataPath = old;
        change(data);
        // StorageTool saves on a worker thread; this writes the same file at once.
        using (var file = File.Create(Path.Combine(dir, "PlayerData.data")))
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, data);
        // The folder now holds the changed data, ready for ExampleRun.Run.
        return dir;
    }

    static string Copy(string dir)
    {
        // A run writes back to its data folder, so each run gets its own copy of the same save.
        string copy = ExampleRun.NewDataDir();
        File.Copy(Path.Combine(dir, "PlayerData.data"), Path.Combine(copy, "PlayerData.data"));
        return copy;
    }

    [Fact]
    public void ComingBackAfterAnHourAndAHalfOffersTheTieredOfflineCoinsOnceTwiceOrThrice()
    {
        // Away for 90 minutes: the game measures the time away from LastOffLineTime with DateTime.Now.
        string dir = SavedData("click btnOneKeyBuy\nwait 0.1\n", d => d.LastOffLineTime = DateTime.Now.AddMinutes(-90.5));
        // The offline page is screened on arrival, then the coins are zeroed, so ReadCoins shows
        // only the reward taken.
        string back = "wait 6\nscreen\n" + Debug("InputField_cion", "0");
        // Close pays the base 9k once, the video pays it twice (18k), and 10 diamonds pay it three
        // times (27k).
        string x1 = ExampleRun.Run(back + "click UIOfflineMoney/ClosBtn\nwait 1\nscreen\n" + ReadCoins, Copy(dir), null, "--debug");
        string x2 = ExampleRun.Run(back + "click UIOfflineMoney/v_group/VideoBtn\nwait 1\n" + ReadCoins, Copy(dir), null, "--debug");
        string x3 = ExampleRun.Run(back + Debug("InputField_diamond", "10") + "click UIOfflineMoney/v_group/DiamondBtn\nwait 1\n" + ReadCoins, Copy(dir), null, "--debug");
        // 2 cars of 1 coin/s: 60 min x1 + 30 min x0.5 = 75 min of 120 coins.
        Assert.Contains("UIOfflineMoney/num = 9k", Screens(x1)[0]);
        Assert.DoesNotContain("UIOfflineMoney", Screens(x1)[1]);
        Assert.Equal("9k", Coins(x1)[0]);
        Assert.Equal("18k", Coins(x2)[0]);
        Assert.Equal("27k", Coins(x3)[0]);
    }

    [Fact]
    public void TheBigBoxOpensItsPageWhoseVideoDropsFourGiftBoxes()
    {
        // The big box comes after every 5th race that drops cars; here it waits in the saved queue.
        string dir = SavedData("", d =>
        {
            // The saved queue is replaced by this one box, so it is the only item waiting at
            // start.
            var box = new CacheCarData();
            box.Init(-1, CarBoxType.Type04, false);
            d.CacheCarDataList = new System.Collections.Generic.List<CacheCarData> { box };
        });
        // The wait 8 covers the start. After the video and 13 s, the page is closed and five slots
        // hold cars.
        string output = ExampleRun.Run("wait 8\nclick gunsNode/1\nclick gunsNode/2\nclick gunsNode/3\nclick gunsNode/4\nclick gunsNode/5\nwait 0.5\nscreen\n" +
            "click UIFreeBox/Content/VideoButton\nwait 13\nscreen\n", dir, null, "--debug");
        string[] s = Screens(output);
        Assert.Contains("UIFreeBox/Content/TitleLabel = Treasure chest", s[0]);
        Assert.DoesNotContain("UIFreeBox", s[1]);
        Assert.Equal(5, Regex.Matches(s[1], "gunsNode/\\d/lv_bg/lv_text").Count);
    }
}
