using System;
using Xunit;

// Racing as a player: the example sends the collisions the physics engine would (`collide PATH LAYER`: 10 finish, 2 hazard).
public class Step9RaceTests
{
    const string Car = "CarRoot/car_01(Clone)";
    // A new player's first race, from the guide's Play to the finish.
    const string FirstRace = "wait 6\nclick UIGuide/bgImg/otherPar/btnFight\nwait 6\nclick FightButton\nwait 3\ncollide " + Car + " 10\nwait 4\n";
    // A level race from the main page, won.
    const string Win = "click centerNode/btnFight\nwait 2.5\ncollide " + Car + " 10\nwait 4\nclick RewardBtn\nwait 3\n";
    const string ToLevel4 = FirstRace + "click RewardBtn\nwait 4\n" + Win + Win;
    // After the guide's merge the player races car 2 up to level 4, where the match opens.
    const string Car2 = "CarRoot/car_02(Clone)";
    const string Win2 = "click centerNode/btnFight\nwait 2.5\ncollide " + Car2 + " 10\nwait 4\nclick RewardBtn\nwait 3\n";
    const string ToMatch = FirstRace + "click RewardBtn\nwait 4\nclick centerNode/btnMatch\nwait 0.5\nscreen\n" +
        "click btnOneKeyBuy\nwait 2\ndrag otherPar/1/gun_Icon otherPar/0/gun_Icon\nwait 2\n" + Win2 + Win2 + "click centerNode/btnMatch\nwait 0.5\nclick btnOk\n";

    [Fact]
    public void ALevelRaceCountsDownAndTheCarRunsWhileThePlayerSteers()
    {
        string output = ExampleRun.Run("wait 6\nclick UIGuide/bgImg/otherPar/btnFight\nwait 1\nscreen\nwait 5\nclick FightButton\nwait 0.6\nscreen\n" +
            "wait 1.5\npress\nwait 0.5\nrelease\nwait 0.5\nscreen");
        Assert.Contains("UIGuideFight/XinShouZhiDao/Text1 = Release to turn left", output);
        Assert.Contains("UICountDown/TimeText = 2", output);
        Assert.Matches(@"UIProgress/ProgressText = [1-9]\d?%", output);
    }

    [Fact]
    public void TheFinishWinsTheLevelAndItsDiamondsTimesThreeAfterAVideo()
    {
        string output = ExampleRun.Run(FirstRace + "screen\nclick DoubleBtn\nwait 3\nscreen");
        Assert.Contains("UIEndFight/Content/TitleText = Challenge succeeded", output);
        Assert.Contains("UIEndFight/Content/DiamondGroup/MoneyText = x 5", output);
        Assert.Contains("Text_diamond_num = 15", output);
        Assert.Contains("centerNode/btnFight/LevelText = Level 2", output);
    }

    [Fact]
    public void AHazardEndsTheRunOnTheLosingPageAndAFallIsRevivedFromTheRoadPieceBeforeIt()
    {
        // Levels 1-10 offer a revive only at full progress (conf can_revive_percentage). The car drives off piece 8
        // (`leave`), flies, finds no road below and dies; the revived run goes on from piece 7, not from the start.
        string output = ExampleRun.Run(FirstRace + "click RewardBtn\nwait 4\nclick centerNode/btnFight\nwait 2.5\ncollide " + Car + " 2\nwait 2\nscreen\n" +
            "click RewardBtn\nwait 1\nscreen\nclick centerNode/btnFight\nwait 14\nleave " + Car + " MapRoot/8\nwait 2.5\nscreen\nclick ResurgenceBtn\nwait 0.3\nscreen\nwait 2\nscreen\n" +
            "collide " + Car + " 10\nwait 4");
        Assert.Contains("UIEndFight/Content/TitleText = Challenge failed", output);
        Assert.Contains("UIEndFight/Content/Group_V/RewardBtn/Text = Back", output);
        Assert.Contains("centerNode/btnFight/LevelText = Level 2", output);
        Assert.Contains("UIResurgence/ResurgenceBtn/Text = Revive", output);
        Assert.Contains("UICountDown/TimeText = 3", output);
        Assert.Matches(@"UIProgress/ProgressText = [3-9]\d%", output.Substring(output.LastIndexOf("UICountDown")));
        Assert.Contains("finish_map_2 {LoseCount_1=lose}", output); // the hazard's death counts; the revived fall does not
    }

    [Fact]
    public void AMatchOpensAboveItsLevelAndAWinAheadOfAnAICarPaysFreeCarsAndRaisesTheMatchLevel()
    {
        // An AI car (car 1) crosses the finish just behind the player, so it must have been moving: a car that
        // stood still would rank ahead with no time run.
        string output = ExampleRun.Run(ToMatch + "wait 3\ncollide " + Car2 + " 10\ncollide " + Car + " 10\nwait 4\nscreen\nclick RewardBtn\nwait 3\nscreen");
        Assert.Contains("UITips/bg/TitleText = Opens after stage 3", output);
        Assert.Contains("UIMacthEndFight/Content/TitleText = You won", output);
        Assert.Contains("UIMacthEndFight/Content/CarGroup/Num = x 1", output);
        Assert.Contains("centerNode/btnMatch/content/LevelText = Level 2", output);
    }

    [Fact]
    public void AnAICarTurnsAtTheTurnsOfItsRoadContactsAndDrivesPastThePlacedFinishPiece()
    {
        // The match track: pieces 1-6, turning left at 2, right at 3, left at 5; the contacts come as the car reaches each piece.
        string contacts = "";
        foreach (var contact in new[] { "0.1 1", "1.9 2", "0.7 3", "1.8 4", "1 5", "1 6", "1.5 -" })
        {
            string[] c = contact.Split(' ');
            contacts += "wait " + c[0] + "\n" + (c[1] == "-" ? "" : "collide " + Car + " MapRoot/" + c[1] + "\n");
        }
        var game = ExampleInProcess.Create();
        game.Run(ToMatch + contacts);
        float[] ai = game.Position(Car), finish = game.Position("MapRoot/zhongdian");
        Assert.True(finish[0] < -100, "the finish piece lies at the end of the track");
        Assert.True(ai[0] < finish[0] && Math.Abs(ai[2] - finish[2]) < 12, "AI car at " + string.Join(", ", ai));
    }

    [Fact]
    public void ASpeedPadBoostsTheCarThatRunsOverIt()
    {
        // Level 2's road holds a speed pad; its pickup child sends the trigger.
        string output = ExampleRun.Run(FirstRace + "click RewardBtn\nwait 4\nclick centerNode/btnFight\nwait 2.6\nscreen\n" +
            "trigger " + Car + " speedpad01(Clone)/item0\nwait 2\nscreen");
        var progress = System.Text.RegularExpressions.Regex.Matches(output, @"UIProgress/ProgressText = (\d+)%");
        // Unboosted, the car covers 26% of this track in those 2 s; boosted, 39%.
        Assert.True(int.Parse(progress[1].Groups[1].Value) - int.Parse(progress[0].Groups[1].Value) >= 33, output);
    }

    [Fact]
    public void EndlessRunsReviveOnceUseTicketsKeepTheRecordAndATicketIsBoughtWithDiamonds()
    {
        const string Run = "click centerNode/btnEndless\nwait 2\ncollide " + Car + " 2\nwait 2\nclick RewardBtn\nwait 2\n";
        // The first run falls off road piece 4 past the revive distance, is revived, and then hits a hazard.
        string output = ExampleRun.Run(ToLevel4 + "click centerNode/btnEndless\nwait 7\nleave " + Car + " MapRoot/4\nwait 2.5\nclick ResurgenceBtn\nwait 2\nscreen\n" +
            "collide " + Car + " 2\nwait 2\nscreen\nclick RewardBtn\nwait 2\nscreen\n" +
            Run + Run + "click centerNode/btnEndless\nwait 1\nscreen\nclick UIGetTicket/Content/buyBtn\nwait 1\nscreen");
        Assert.Matches(@"UIProgress/ProgressText = [1-9]\d\dm", output);
        Assert.Matches(@"UIEndlessEndFight/Content/LengthText = [1-9]\d\dm", output);
        Assert.Contains("UIEndlessEndFight/Content/TitleText = New record!", output);
        Assert.Contains("centerNode/btnEndless/content/Num = 2/3", output);
        Assert.Matches(@"centerNode/btnEndless/content/RecordText = [1-9]\d+m", output);
        Assert.Contains("UIGetTicket/Content/buyBtn/Text = 10", output);
        Assert.Contains("centerNode/btnEndless/content/Num = 1/3", output);
        Assert.DoesNotContain("Exception: System.ArgumentOutOfRangeException", output); // a speed pad has no items to measure
    }

    [Fact]
    public void EndlessPickupsGoIntoTheRunsCacheAndAVideoPaysThemTwice()
    {
        string output = ExampleRun.Run(ToLevel4 + "screen\nclick centerNode/btnEndless\nwait 12\ncollide " + Car + " 2\nwait 5\nscreen\nclick DoubleBtn\nwait 4\nscreen");
        string[] screens = ExampleRun.Screens(output);
        Assert.Contains("Text_diamond_num = 18", screens[0]);
        Assert.Matches(@"UIEndlessEndFight/Content/GoldNuns = [1-9]", screens[1]);
        Assert.Contains("UIEndlessEndFight/Content/DiamondNuns = 1", screens[1]);
        Assert.Contains("Text_diamond_num = 20", screens[2]);
    }

    [Fact]
    public void TheChosenUnlockedCarBecomesTheRacingCar()
    {
        // The guide's merge unlocks car 2, which is put in use; the player swipes back to car 1 and chooses it.
        string output = ExampleRun.Run(FirstRace + "click RewardBtn\nwait 4\nclick btnOneKeyBuy\nwait 2\ndrag otherPar/1/gun_Icon otherPar/0/gun_Icon\nwait 2\n" +
            "click leftExpandNode/ChangeCarBtn\nwait 1\nscreen\ndrag Viewport/Content/1 Viewport/Content/2\nwait 1\nscreen\nclick UISelectCar/Button1\nwait 1\n" +
            "click leftExpandNode/ChangeCarBtn\nwait 1\nscreen\nclick UISelectCar/CloseBtn\nwait 1\nclick centerNode/btnFight\nwait 2.5\ncollide " + Car + " 10\nwait 4\nscreen");
        string[] screens = ExampleRun.Screens(output);
        Assert.Contains("UISelectCar/num = Car 2", screens[0]);
        Assert.Contains("UISelectCar/txt = In use", screens[0]);
        Assert.Contains("UISelectCar/num = Car 1", screens[1]);
        Assert.DoesNotContain("UISelectCar/txt = In use", screens[1]);
        Assert.Contains("UISelectCar/num = Car 1", screens[2]);
        Assert.Contains("UISelectCar/txt = In use", screens[2]);
        Assert.Contains("UIEndFight/Content/TitleText = Challenge succeeded", screens[3]);
    }
}
