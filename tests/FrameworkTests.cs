using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PageMgrTests
{
    /// <summary>
    /// Counts Awake, Refresh and Hide calls and records the data seen on each refresh, so the test
    /// can check how often PageMgr calls each one.
    /// </summary>
    class CountingPage : UIPage
    {
        public int awakes, refreshes, hides;
        public List<object> data = new List<object>();
        public CountingPage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None) { uiPath = "UIPrefab/CountingPage"; }
        public override void Awake(GameObject go) { base.Awake(go); awakes++; }
        public override void Refresh() { base.Refresh(); refreshes++; data.Add(m_data); }
        public override void Hide() { base.Hide(); hides++; }
    }

    [Fact]
    public void APageWakesOnceAndRefreshesOncePerShowWithItsData()
    {
        GameEngine.Init();
        PageMgr.ShowPage<CountingPage>("first");
        // Pages are kept in PageMgr.allPages under their class name.
        var page = (CountingPage)PageMgr.allPages["CountingPage"];
        Assert.True(page.gameObject.activeInHierarchy);
        // Showing the page again while it is open passes new data, which should cause a refresh
        // without a second Awake.
        PageMgr.ShowPage<CountingPage>(2);
        PageMgr.ClosePage<CountingPage>();
        Assert.False(page.gameObject.activeSelf);
        Assert.Equal(1, page.hides);
        PageMgr.ShowPage<CountingPage>();
        Assert.Same(page, PageMgr.allPages["CountingPage"]);
        Assert.Equal(1, page.awakes);
        // There is one refresh per ShowPage call, 3 in all, and the data recorded is "first", 2
        // and then null for the call without an argument.
        Assert.Equal(3, page.refreshes);
        Assert.Equal(new object[] { "first", 2, null }, page.data);
        Assert.True(page.gameObject.activeInHierarchy);
        // Closes the page so the shared page registry is not left with it shown.
        PageMgr.ClosePage<CountingPage>();
    }
}

public class TimerMgrTests
{
    [Fact]
    public void TimersRepeatAreReplacedByKeyAndMayEndThemselves()
    {
        var timers = new GameObject("timers").AddComponent<TimerMgr>();
        int repeats = 0, first = 0, second = 0, selfEnding = 0;
        timers.AddTimerRepeat("repeat", 1f, () => repeats++);
        timers.AddTimer("once", 1f, () => first++);
        // Adding a second timer under the key "once" replaces the first, so the 1 s callback never
        // fires and the 2 s one fires once.
        timers.AddTimer("once", 2f, () => second++);
        timers.AddTimerRepeat("self", 0.5f, () => { selfEnding++; timers.Destroy("self"); });
        // Over 3.1 s the 1 s repeat fires at 1, 2 and 3 s, giving 3. The 0.5 s timer destroys
        // itself inside its first callback, so it fires only once.
        EngineHost.Run(3.1f);
        Assert.Equal(3, repeats);
        Assert.Equal(0, first);
        Assert.Equal(1, second);
        Assert.Equal(1, selfEnding);
        Assert.False(timers.IsRunning("once"));
        Assert.True(timers.IsRunning("repeat"));
        // Object here is UnityEngine.Object, since System is not imported in this file.
        Object.Destroy(timers.gameObject);
    }
}

public class FormatTests
{
    [Fact]
    public void CoinsShowInThousandUnitsAndReadBack()
    {
        // 999.999 shows as "999.99", so the extra digit is cut off, not rounded (rounding would
        // give 1000.00).
        Assert.Equal("999.99", ExtendTool.GetFormatCoin(999.999m, 2));
        Assert.Equal("20k", ExtendTool.GetFormatCoin(20000m, 2));
        // 1234567 is 1.234567 million, shown with 2 decimals as "1.23m"; 20000 gives "20k" with no
        // trailing zeros.
        Assert.Equal("1.23m", ExtendTool.GetFormatCoin(1234567m, 2));
        Assert.Equal(1500m, ExtendTool.FormatUnitToNumber("1.5k"));
        Assert.Equal(300m, ExtendTool.FormatUnitToNumber("300"));
        // An unknown unit suffix reads back as 0.
        Assert.Equal(0m, ExtendTool.FormatUnitToNumber("1.5zz"));
    }

    [Fact]
    public void CountdownsShowMinutesAndSeconds()
    {
        // 75 s gives 01:15, and 3725 s (1 h 2 min 5 s) adds an hours field, while
        // ChageSecondsbyMinutes keeps total minutes, giving 62:05.
        Assert.Equal("01:15", Util.ChageSecondsToMinutes(75));
        Assert.Equal("01:02:05", Util.ChageSecondsToMinutes(3725));
        Assert.Equal("62:05", Util.ChageSecondsbyMinutes(3725));
        Assert.Equal(new[] { 1, 2, 3 }, Util.Str2IntArray("1,2,3", ','));
    }
}
