using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Finds in the race modes and map builders, run from the example as a player would.
public class Step16RaceModeFindsTests
{
    const string Car = "CarRoot/car_01(Clone)";
    const string SkipGuide = "wait 6\nclick UIDebug/btnSpeed (1)\nwait 1\nclick btns/guideBtn\nwait 1\n";
    const string SetCoins = "click UIDebug/btnSpeed (1)\ntype InputField_cion 0\nclick btns/yesBtn\nwait 0.1\n";
    const string ReadCoins = "click TaskBtn\nwait 0.1\nscreen\nclick UITask/Content/CloseBtn\nwait 0.1\n";

    static int[] Coins(string output)
    {
        return Regex.Matches(output, @"UITask/UICurrency/MoneyText = (\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void ARevivedRacePaysTheRaceTimeOnce()
    {
        // Car 1 earns 1 coin a second while racing. A level 2 race runs 12 real seconds before its fall, is revived and
        // finishes at once: the income is for those 12 seconds and the few after, not 12 before the revive and 12 again at the finish.
        string output = ExampleRun.Run(SkipGuide + "click centerNode/btnFight\nwait 2.5\ncollide " + Car + " 10\nwait 4\nclick RewardBtn\nwait 3\n" +
            "click centerNode/btnFight\nwait 2.5\ncollide " + Car + " 2\nwait 2\nclick RewardBtn\nwait 1\n" + SetCoins + ReadCoins +
            "click centerNode/btnFight\nwait 14\nsleep 12\nleave " + Car + " MapRoot/8\nwait 2.5\nclick ResurgenceBtn\nwait 2\ncollide " + Car + " 10\nwait 4\n" +
            "click RewardBtn\nwait 1\n" + ReadCoins, null, null, "--debug");
        int[] coins = Coins(output);
        Assert.True(coins.Length == 2, output);
        Assert.InRange(coins[1] - coins[0], 12, 23);
    }
}
