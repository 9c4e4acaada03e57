using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Finds in the race modes and map builders, run from the example as a player would.
public class Step16RaceModeFindsTests
{
    const string Car = "CarRoot/car_01(Clone)";
    const string SetCoins = "click UIDebug/btnSpeed (1)\ntype InputField_cion 0\nclick btns/yesBtn\nwait 0.1\n";
    const string ReadCoins = "click TaskBtn\nwait 0.1\nscreen\nclick UITask/Content/CloseBtn\nwait 0.1\n";
    const string ToFirstRace = "wait 6\nclick UIGuide/bgImg/otherPar/btnFight\nwait 6\n";
    const string FirstRace = ToFirstRace + "click FightButton\nwait 3\ncollide " + Car + " 10\nwait 4\nclick RewardBtn\nwait 4\n";
    const string Win = "click centerNode/btnFight\nwait 2.5\ncollide " + Car + " 10\nwait 4\nclick RewardBtn\nwait 3\n";

    // The example run in an application domain of its own, from a folder whose src/Resources is a copy of the game's
    // with one file changed (the start takes the Resources of the folder it is run from).
    public sealed class ChangedResources : ExampleInProcess
    {
        public string RunChanged(string file, string from, string to, string script)
        {
            GameEngine.Init();
            string root = ExampleRun.NewDataDir(), copy = Path.Combine(root, "src", "Resources");
            foreach (var f in Directory.GetFiles(UnityEngine.EngineHost.ResourcesPath, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(copy, f.Substring(UnityEngine.EngineHost.ResourcesPath.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(f, target);
            }
            string path = Path.Combine(copy, file);
            File.WriteAllText(path, File.ReadAllText(path).Replace(from, to));
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(root);
            try { return Run(script); }
            finally { Directory.SetCurrentDirectory(cwd); }
        }
    }

    static int[] Coins(string output)
    {
        return Regex.Matches(output, @"UITask/UICurrency/MoneyText = (\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void ARevivedRacePaysTheRaceTimeOnce()
    {
        // Car 1 earns 1 coin a second while racing. A level 2 race runs 12 real seconds before its fall, is revived and
        // finishes at once: the income is for those 12 seconds and the few after, not 12 before the revive and 12 again at the finish.
        string output = ExampleRun.Run(Step7MainScreenTests.SkipGuide + "click centerNode/btnFight\nwait 2.5\ncollide " + Car + " 10\nwait 4\nclick RewardBtn\nwait 3\n" +
            "click centerNode/btnFight\nwait 2.5\ncollide " + Car + " 2\nwait 2\nclick RewardBtn\nwait 1\n" + SetCoins + ReadCoins +
            "click centerNode/btnFight\nwait 14\nsleep 12\nleave " + Car + " MapRoot/8\nwait 2.5\nclick ResurgenceBtn\nwait 2\ncollide " + Car + " 10\nwait 4\n" +
            "click RewardBtn\nwait 1\n" + ReadCoins, null, null, "--debug");
        int[] coins = Coins(output);
        Assert.True(coins.Length == 2, output);
        Assert.InRange(coins[1] - coins[0], 12, 23);
    }

    [Fact]
    public void AFinishPieceOfTwoRenderersLiesWhereOneOfOneRendererDoes()
    {
        var shipped = ExampleInProcess.Create();
        shipped.Run(ToFirstRace);
        var changed = ExampleInProcess.Create<ChangedResources>();
        changed.RunChanged(Path.Combine("Prefab", "Road", "zhongdian.prefab"), "\tMeshRenderer", "\tMeshRenderer\narch\tMeshRenderer", ToFirstRace);
        Assert.Equal(shipped.Position("MapRoot/zhongdian"), changed.Position("MapRoot/zhongdian"));
    }

    [Fact]
    public void AnEndlessRunBuildsItsRoadWhenConfigHoldsBackEveryGroupOfADirection()
    {
        // Region 1 turns left into groups 1-3 only (endless.txt); the config holds all three back.
        string output = ExampleInProcess.Create<ChangedResources>().RunChanged(Path.Combine("Data", "conf.txt"), "OffGroupIDList\t99", "OffGroupIDList\t1,2,3",
            FirstRace + Win + Win + "click centerNode/btnEndless\nwait 4\nscreen\n");
        Assert.DoesNotContain("InvalidOperationException", output);
        Assert.Matches(@"UIProgress/ProgressText = [1-9]\d*m", output);
    }
}
