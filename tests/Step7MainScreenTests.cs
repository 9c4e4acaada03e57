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
        return ExampleRun.Run(SkipGuide + script, dataDir, null, "--debug");
    }

    static string[] Coins(string output)
    {
        return Regex.Matches(output, @"UITask/UICurrency/MoneyText = (\S+)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }

    // The screens printed by `screen`, in order.
    static string[] Screens(string output)
    {
        return Regex.Split(output, "-- screen end").Take(Regex.Matches(output, "-- screen end").Count).ToArray();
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
}
