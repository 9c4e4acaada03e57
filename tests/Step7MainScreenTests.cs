using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The main screen's jobs, run from the example as a player would. Each run first finishes the guide
// through the debug panel's skip button (--debug), as a tester does.
public class Step7MainScreenTests
{
    const string SkipGuide = "wait 6\nclick UIDebug/btnSpeed (1)\nwait 1\nclick btns/guideBtn\nwait 1\n";
    // The task page's coin bar shows the exact balance (the main page's coin text refreshes at most
    // every 2 real seconds).
    const string ReadCoins = "click TaskBtn\nwait 0.1\nscreen\nclick UITask/Content/CloseBtn\n";

    static string Debug(string field, string value)
    {
        return "click UIDebug/btnSpeed (1)\ntype " + field + " " + value + "\nclick btns/yesBtn\nwait 0.1\n";
    }

    static string Play(string script, string dataDir = null)
    {
        var o = ExampleRun.Run(SkipGuide + script, dataDir, null, "--debug"); File.WriteAllText("/tmp/s7/out-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt", script + "\n=====\n" + o); return o; //TMP
    }

    static string[] Coins(string output)
    {
        return Regex.Matches(output, @"UITask/UICurrency/MoneyText = (\S+)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }

    // The screens printed by `screen`, in order (their "UIRoot/..." lines only).
    static string[] Screens(string output)
    {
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
        string[] s = Screens(output);
        Assert.Contains("btnOneKeyBuy/content/text_price = 107", s[0]);
        Assert.Equal(2, Regex.Matches(s[0], "gunsNode/\\d/lv_bg/lv_text = 1").Count);
        Assert.Equal("900", Coins(output)[0]);
        Assert.Equal(6, Regex.Matches(s[2], "gunsNode/\\d/lv_bg/lv_text = 1").Count);
        Assert.Contains("UITips/bg/TitleText = The garage is full", s[2]);
        Assert.DoesNotContain("gunsNode/0/lv_bg", s[3]);
    }

    const string FillGarage = "click btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\nclick btnOneKeyBuy\n";

    static string Merge(int from, int onto)
    {
        return "drag gunsNode/" + from + "/gun_Icon gunsNode/" + onto + "/gun_Icon\nwait 1\n";
    }

    [Fact]
    public void MergingTwoEqualCarsGivesTheNextCarAndExperienceUpToTheLevelUpReward()
    {
        string collect = "click UINewCar/Content/group_v/getButton\n";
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
        string output = Play(Debug("InputField_cion", "0") + "drag gunsNode/0/gun_Icon btnTrash\nwait 0.5\nscreen\n" +
            "click UIRecycle/Content/EntryButton\nwait 0.5\nscreen\n" + ReadCoins +
            Debug("InputField_cion", "1000") + FillGarage + "click btnOneKeyBuy\n" + Merge(0, 1) +
            "click UINewCar/Content/group_v/getButton\n" + Debug("InputField_cion", "0") +
            "drag gunsNode/1/gun_Icon btnTrash\nwait 0.1\nscreen\n" + ReadCoins);
        string[] s = Screens(output);
        Assert.Contains("UIRecycle/Content/Icon/level = Lv.1", s[0]);
        Assert.Contains("gunsNode/0/lv_bg/lv_text = 1", s[0]);
        Assert.DoesNotContain("gunsNode/0/lv_bg", s[1]);
        Assert.Equal("30", Coins(output)[0]);
        Assert.DoesNotContain("gunsNode/1/lv_bg", s[3]);
        Assert.DoesNotContain("UIRecycle", s[3]);
        Assert.Equal("75", Coins(output)[1]);
    }

    [Fact]
    public void EachCarPaysOnItsTimerAndTheSpeedUpDoublesTheIncome()
    {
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
        Assert.Contains("UISpeed/Content/Slider/Text = 03:4", s[4]);
        Assert.Contains("Text_diamond_num = 0", s[4]);
    }

    [Fact]
    public void TheNewCarVideoRewardFliesItsDiamondsInAndThenClosesThePage()
    {
        string output = Play(FillGarage + Merge(0, 1) + "click UINewCar/Content/group_v/videoButton\nwait 0.1\nscreen\nwait 2\nscreen\n");
        string[] s = Screens(output);
        Assert.Contains("UINewCar/Content/d_icon/d_num = 9", s[0]);
        Assert.Contains("Text_diamond_num = 0", s[0]);
        Assert.Contains("Text_diamond_num = 9", s[1]);
        Assert.DoesNotContain("UINewCar", s[1]);
    }
}
