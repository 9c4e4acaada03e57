using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using Xunit;

// Step 15: saves, data tables and the merge board.
public class Step15ManagerFindsTests
{

    // The example run in an application domain of its own (--debug, to skip the guide), in a culture of choice.
    public sealed class InGame : ExampleInProcess
    {
        public string RunInCulture(string script, string culture)
        {
            var old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try { return Run(script, "--debug"); }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        // A free big box runs out in empty slot SLOT, an ordinary car comes there, and the box countdown is cut:
        // the car the slot then holds.
        public int CarAfterAnExpiredFreeBox(int slot)
        {
            var item = UIGameMain.Instance.m_MergeCarMgr._curArrItem[slot];
            var box = new CacheCarData();
            box.Init(-1, CarBoxType.Type04);
            item.ActiveGuns(box);
            item.Update(10000f);
            item.ActiveGuns(1);
            item.DestroyBigFreeBox(1);
            return Global.gPlayerData.curItemCarId[slot];
        }
    }

    [Fact]
    public void OnACommaDecimalDeviceTheTablesDotDecimalsReadTheSame()
    {
        // car.txt's add_gold of car 1 is 1.07: one car bought raises the next price from 100 to 107.
        string output = ExampleInProcess.Create<InGame>().RunInCulture(Step7MainScreenTests.SkipGuide + "click btnOneKeyBuy\nwait 0.1\nscreen", "de-DE");
        Assert.Contains("btnOneKeyBuy/content/text_price = 107\n", output);
    }

    [Fact]
    public void AnOrdinaryCarInTheSlotOfAnExpiredFreeBigBoxStays()
    {
        var game = ExampleInProcess.Create<InGame>();
        game.RunInCulture(Step7MainScreenTests.SkipGuide, "en-US");
        Assert.Equal(1, game.CarAfterAnExpiredFreeBox(5));
    }

    [Serializable]
    sealed class Unsaveable : ISerializable
    {
        public readonly ManualResetEvent Writing = new ManualResetEvent(false);

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Writing.Set();
            throw new SerializationException("not saveable");
        }

        public override string ToString() { return "Step15Save"; }
    }

    [Fact]
    public void ASaveThatFailsKeepsTheOldSave()
    {
        string old = UnityEngine.EngineHost.PersistentDataPath;
        UnityEngine.EngineHost.PersistentDataPath = ExampleRun.NewDataDir();
        try
        {
            string path = Path.Combine(UnityEngine.EngineHost.PersistentDataPath, "Step15Save.data");
            File.WriteAllText(path, "old progress");
            var model = new Unsaveable();
            Tools.StorageTool.SaveClassToLocal(model);
            Assert.True(model.Writing.WaitOne(10000));
            // The save holds this lock until it has given up.
            lock (typeof(Tools.StorageTool).GetField("lockObj", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)) { }
            Assert.Equal("old progress", File.ReadAllText(path));
        }
        finally
        {
            UnityEngine.EngineHost.PersistentDataPath = old;
        }
    }
}
