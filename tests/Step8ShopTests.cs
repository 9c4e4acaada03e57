using System;
using Xunit;

// The shop jobs, run from the example as a player would. Diamonds, coins, the highest car and the player level
// (the side menu shows the time warp from level 3) come from the debug panel (--debug). The balance is read from
// the Tasks page's currency bar, which shows it as it is (the main page's coin text refreshes at most every 2 s).
public class Step8ShopTests
{
    const string Debug = "wait 6\nclick btnSpeed (1)\nwait 0.5\n";
    const string Menu = "click UIbroadside/Content/ShowBtn\nwait 0.5\n";
    const string Balance = Menu + "click TaskBtn\nwait 0.5\nscreen\n";
    const string Car = "UIShop/Content/Car/ScrollView/Viewport/Content/";
    const string Other = "UIShop/Content/Other/OtherScrollView/Viewport/Content/";

    static string[] Screens(string script)
    {
        return ExampleRun.Screens(ExampleRun.Run(script, extraArg: "--debug"));
    }

    [Fact]
    public void TheCarShopSellsForCoinsDiamondsOrAVideoUntilTheGarageIsFull()
    {
        var s = Screens(Debug + "type InputField_diamond 20\ntype InputField_car 4\nclick yesBtn\nclick btnShop\nwait 0.5\nscreen\n"
            + "click Content/1/UIShopButton\nclick Content/2/UIShopButton\nclick Content/0/UIVideoButton\n"
            + "click Content/1/UIShopButton\nclick Content/1/UIShopButton\nwait 1.5\nscreen\n"
            + "click Content/1/UIShopButton\nwait 0.5\nscreen\nclick UIShop/Content/CloseBtn\n" + Balance);
        Assert.Contains(Car + "0/UIVideoButton/priceText = Free", s[0]);
        Assert.Contains(Car + "1/UIShopButton/priceText = 250", s[0]);
        Assert.Contains(Car + "2/UIShopButton/priceText = 14", s[0]);
        Assert.Contains(Car + "3/descText = Locked", s[0]);
        Assert.Contains(Car + "1/UIShopButton/priceText = 306.26", s[1]);
        Assert.Contains(Car + "0/UIShopButton/priceText = 100", s[1]);
        Assert.Contains("Text_diamond_num = 6", s[1]);
        Assert.Contains("UITips/bg/TitleText = The garage is full", s[2]);
        Assert.Contains(Car + "1/UIShopButton/priceText = 306.26", s[2]);
        // 20k less 250 + 267.5 + 286.23 for the three coin cars, plus a few coins of income.
        Assert.Matches(@"UICurrency/MoneyText = 19\.(19|2)k", s[3]);
    }

    [Fact]
    public void BuffCardsTakeCoinsRaiseTheirLevelAndChangeIncomeAndPrices()
    {
        var s = Screens(Debug + "type InputField_cion 200k\nclick yesBtn\nclick btnShop\nclick Toggle1/Background\n"
            + "click " + Other + "0/ShopButton\nclick " + Other + "1/ShopButton\nclick " + Other + "0/ShopButton\nwait 0.5\nscreen\n"
            + "click Toggle/Background\nwait 0.5\nscreen\nclick UIShop/Content/CloseBtn\n" + Balance);
        Assert.Contains(Other + "0/name = Income card Lv2", s[0]);
        Assert.Contains(Other + "1/name = Discount card Lv2", s[0]);
        Assert.Contains("BUFF/value = Bonus 110%", s[0]);
        Assert.Contains("UITips/bg/TitleText = Not enough coins", s[0]);
        Assert.Contains(Car + "0/discount/value = 5%", s[1]);
        Assert.Contains(Car + "0/UIShopButton/priceText = 95", s[1]);
        Assert.Contains("UICurrency/MoneyText = 100k", s[2]);
    }

    [Fact]
    public void TimeWarpPaysHoursOfIncomeForDiamonds()
    {
        var s = Screens(Debug + "type InputField_diamond 30\ntype InputField_level 3\nclick yesBtn\n" + Menu + "click TimeBtn\nwait 0.5\nscreen\n"
            + "click Content/0/Button\nwait 1.5\nclick Content/1/Button\nwait 0.5\nscreen\nclick UITimeItem/Content/CloseBtn\n" + Balance);
        Assert.Contains("UITimeItem/Content/ScrollView/Viewport/Content/0/MoneyText = 3.6k", s[0]);
        Assert.Contains("UITimeItem/Content/ScrollView/Viewport/Content/1/Button/priceText = 30", s[0]);
        Assert.Contains("UITips/bg/TitleText = Not enough diamonds", s[1]);
        Assert.Contains("Text_diamond_num = 20", s[1]);
        Assert.Contains("UICurrency/MoneyText = 23.6k", s[2]);
    }
}
