using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Step 17: the pages' rewards, recycle, task order and sidebar. The sidebar runs from the example as a player would;
// pages that no run opens twice are driven in-process after the example's start, through the game's own pages.
public class Step17PageFindsTests
{
    // The example started in an application domain of its own; the methods below then act in that domain.
    public sealed class InGame : ExampleInProcess
    {
        public static InGame Start(string script)
        {
            var game = Create<InGame>();
            game.Run(script);
            return game;
        }

        static void Click(string path)
        {
            Assert.True(HostInput.Click(GameObject.Find(path)), path);
            EngineHost.Run(0.5f);
        }

        // Diamonds before, after claiming the rating reward, and after the dialog is shown again and closed with No.
        public int[] AppraiseClaimedThenClosedWithNo()
        {
            int before = Global.gPlayerData.iOwnDiamond;
            PageMgr.ShowPage<UIAppraise>();
            Click("UIRoot/FixedRoot/UIAppraise/Content/main/yesBtn");
            Click("UIRoot/FixedRoot/UIAppraise/Content/yes/yesBtn");
            int claimed = Global.gPlayerData.iOwnDiamond;
            PageMgr.ShowPage<UIAppraise>();
            Click("UIRoot/FixedRoot/UIAppraise/Content/main/noBtn");
            return new[] { before, claimed, Global.gPlayerData.iOwnDiamond };
        }

        // The coins that each confirm of the recycle page pays: 50 tokens held, confirmed, closed, shown again and confirmed.
        public decimal[] RecycleConfirmedTwice()
        {
            Global.gPlayerData.iOwnDaiBi = 50;
            var paid = new decimal[2];
            for (int i = 0; i < 2; i++)
            {
                PageMgr.ShowPage<UIFeedback>();
                decimal before = Global.gPlayerData.nOwnMoney;
                Assert.True(HostInput.Click(GameObject.Find("UIRoot/PopUpRoot/UIFeedback/Content/yesBtn")));
                paid[i] = Global.gPlayerData.nOwnMoney - before;
                EngineHost.Run(3f);
                Click("UIRoot/PopUpRoot/UIFeedback/Content/CloseBtn");
            }
            return paid;
        }

        // The main tasks' order on the open task page once task 3 is finished and task 1 has no progress entry yet.
        public int[] TaskOrderWithANewTask()
        {
            var tasks = Global.gPlayerData.TaskInfoDic;
            tasks.Remove(1);
            tasks[3].currentNum = tasks[3].targetNum;
            UITask.taskListView.refresh();
            return UITask.taskListView.datas.Select(d => d.ID).ToArray();
        }
    }

    [Fact]
    public void TheTaskListPutsAClaimableTaskBeforeANewOne()
    {
        var game = InGame.Start("wait 6\nclick UIbroadside/Content/ShowBtn\nwait 0.5\nclick group_v/TaskBtn\nwait 1");
        Assert.Equal(new[] { 3, 1, 2 }, game.TaskOrderWithANewTask()); // claimable first, then in progress by ID
    }

    [Fact]
    public void TheRatingRewardAndTheRecyclePayOnlyWhatTheirShowingOffers()
    {
        var game = InGame.Start("wait 6");
        int[] diamonds = game.AppraiseClaimedThenClosedWithNo();
        Assert.True(diamonds[1] > diamonds[0]);
        Assert.Equal(diamonds[1], diamonds[2]);                         // No grants nothing
        Assert.Equal(new[] { 5000m, 0m }, game.RecycleConfirmedTwice()); // daibi_recycle = 100; the second showing holds 0
    }

    [Fact]
    public void TheSidebarShowsRecycleOnlyToAPlayerHoldingTokens()
    {
        string dir = ExampleRun.NewDataDir();
        using (var file = File.Create(Path.Combine(dir, "PlayerData.data")))
            new BinaryFormatter().Serialize(file, new PlayerData { iOwnDaiBi = 50 });
        string probe = "wait 6\nclick UIbroadside/Content/ShowBtn\nwait 0.5\ntype group_v/recycleBtn x\n";
        Assert.Contains("no active object at group_v/recycleBtn", ExampleRun.Run(probe));
        Assert.DoesNotContain("no active object at group_v/recycleBtn", ExampleRun.Run(probe, dir));
    }
}
