/*
 * Tests the tab-separated table reader and the static event hub. Each table test writes its text
 * to a temp file, drops any copy already loaded under the same name, and loads it. It then reads
 * cells either by the key in a row's first cell or by a zero-based data row index, together with a
 * column title. The event test registers handlers taking zero, one and two arguments under one
 * event name and triggers the event with each argument count.
 */
using System;
using System.IO;
using Tools;
using Xunit;

public class TableReaderTests
{
    /// <summary>
    /// The table name is also the file name and the key for every later read, so ClearResource must
    /// run before the load; otherwise a rerun would meet the table loaded earlier under that name.
    /// </summary>
    static string Load(string name, string text)
    {
        string path = Path.Combine(Path.GetTempPath(), name + ".txt");
        File.WriteAllText(path, text);
        TableReader.ClearResource(name);
        TableReader.LoadResouceTable(path, name, null, true);
        return name;
    }

    [Fact]
    public void RowsAreFoundByFirstCellAndColumnTitle()
    {
        // The header ends in \r\n and the data rows in \n, so both line endings must split rows;
        // the header is not counted, which gives 2 rows.
        string t = Load("tr_lookup", "ID\tneme\tprice\r\n1\tred\t10.5\n2\tblue\t20\n");
        Assert.Equal("ID\tneme\tprice", TableReader.GetTableTitle(t));
        Assert.Equal(2, TableReader.GetTableTotleRowNum(t));
        Assert.Equal("blue", TableReader.GetStringFromTable(t, "2", "neme"));
        // Row indexes count data rows from 0, so key "2", the second data row, is index 1.
        Assert.Equal(1, TableReader.GetRowIndexByFirstCell(t, "2"));
        Assert.Equal(20, TableReader.GetIntFromTable(t, "2", "price"));
        // The price cell 10.5 is expected to read as 10 through the int getter and as 10.5 through
        // the float getter.
        Assert.Equal(10, TableReader.GetIntFromTable(t, 0, "price"));
        Assert.Equal(10.5f, TableReader.GetSingleFromTable(t, 0, "price"));
        // An unknown row key and an unknown column title are both expected to give an empty
        // string, not an exception.
        Assert.Equal(string.Empty, TableReader.GetStringFromTable(t, "9", "neme"));
        Assert.Equal(string.Empty, TableReader.GetStringFromTable(t, 0, "missing"));
    }

    [Fact]
    public void EmptyOrUndefinedCellsFallBackToTheFirstDataRow()
    {
        // Row 2 has an empty speed cell and the text "undefined" as its name; both should resolve
        // to row 1's values, 7 and "base".
        string t = Load("tr_default", "ID\tspeed\tname\n1\t7\tbase\n2\t\tundefined\n");
        Assert.Equal(7, TableReader.GetIntFromTable(t, 1, "speed"));
        Assert.Equal("base", TableReader.GetStringFromTable(t, "2", "name"));
    }

    [Fact]
    public void NumbersByRowIndexThrowOnText()
    {
        // "1.5E+3" read as decimal must give 1500, so exponent notation is accepted.
        string t = Load("tr_numbers", "ID\tbig\n1\t1.5E+3\n2\tabc\n");
        Assert.Equal(1500m, TableReader.GetDecimalFromTable(t, 0, "big"));
        // The same text cell "abc" behaves differently by lookup: by row index it throws
        // FormatException, while by first-cell key "2" it gives 0.
        Assert.Throws<FormatException>(() => TableReader.GetIntFromTable(t, 1, "big"));
        Assert.Equal(0, TableReader.GetIntFromTable(t, "2", "big"));
    }
}

/// <summary>
/// The handlers record their calls in instance fields, so each assertion can see which handler a
/// trigger reached.
/// </summary>
public class EventManagerTests
{
    int calls;
    string last;
    void Zero() { calls++; }
    void One(string s) { last = s; }
    void Two(string s, int n) { last = s + n; }

    /// <summary>
    /// Handlers are matched by argument count: a one-argument trigger must not call Zero, so calls
    /// stays 0 until the zero-argument trigger.
    /// </summary>
    [Fact]
    public void TriggerCallsOnlyHandlersWithItsArgumentCount()
    {
        EventManager.Add("em_test", Zero);
        EventManager.Add<string>("em_test", One);
        EventManager.Add<string, int>("em_test", Two);
        EventManager.Trigger("em_test", "a");
        Assert.Equal(0, calls);
        Assert.Equal("a", last);
        EventManager.Trigger("em_test", "b", 2);
        Assert.Equal("b2", last);
        EventManager.Trigger("em_test");
        Assert.Equal(1, calls);

        // Once the handlers are removed, triggers with zero and one argument change nothing: calls
        // stays 1 and last stays "b2".
        EventManager.Remove("em_test", Zero);
        EventManager.Remove<string>("em_test", One);
        EventManager.Trigger("em_test");
        EventManager.Trigger("em_test", "c");
        Assert.Equal(1, calls);
        Assert.Equal("b2", last);
        // The two-argument handler is removed last, so the shared event name keeps no handler of
        // this test instance.
        EventManager.Remove<string, int>("em_test", Two);
    }
}
