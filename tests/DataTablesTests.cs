/*
 * Checks the game's real tables after GameEngine.LoadTables, which the constructor calls before
 * each test and which loads only once per run. The tests cover that every listed table has rows,
 * lookups by ID including the fallback for an unknown ID, the chain from roads through grid groups
 * and grids to grid resources, and the parsing of the AI level weight and endless group strings.
 */
using System.Collections.Generic;
using Game;
using Tools;
using Xunit;

public class DataTablesTests
{
    public DataTablesTests() { GameEngine.LoadTables(); }

    [Fact]
    public void EveryTableLoadsWithRows()
    {
        foreach (string name in TableMgr.GetInstance().TableNameList)
            Assert.True(TableReader.GetTableTotleRowNum(name) > 0, name);
    }

    [Fact]
    public void RowsAreFoundByIdAndAMissingIdGivesTheFirstRow()
    {
        TableMgr tables = TableMgr.GetInstance();
        Assert.Equal(2, tables.GetCarDesc(2).ID);
        // ID 9999 is expected to return the first row of the car list rather than null.
        Assert.Equal(tables.GetCarDescList()[0].ID, tables.GetCarDesc(9999).ID);
        Assert.Equal("Shop", tables.GetTranslationDescDesc("Shop").english);
        Assert.True(Excel_Conf.GetConfigIntValue(Excel_Conf.offline_time) > 0);
    }

    [Fact]
    public void EachRoadResolvesToGridGroupsGridsAndResources()
    {
        TableMgr tables = TableMgr.GetInstance();
        // Each road's blocks are grid group IDs, each group's blocks are grid IDs, and each grid's
        // resId must name a resource row with a non-empty name.
        foreach (RoadDesc road in tables.GetRoadDescList())
        {
            Assert.NotEmpty(road.blocks);
            foreach (int groupId in road.blocks)
            {
                GridGroupDesc group = tables.GetGridGroupDesc(groupId);
                Assert.Equal(groupId, group.ID);
                foreach (int gridId in group.blocks)
                {
                    GridDesc grid = tables.GetGridDesc(gridId);
                    Assert.Equal(gridId, grid.ID);
                    Assert.False(string.IsNullOrEmpty(tables.GetGridResDesc(grid.resId).name));
                }
            }
        }
    }

    [Fact]
    public void AiLevelsAreDrawnByTheirWeights()
    {
        // Entries are split on ';' and each is read as "level,weight". "bad" and "7", which has no
        // weight, are expected to be dropped, leaving {3:0, 5:100}.
        var desc = new CarAILevelDesc { szRandom = "3,0;5,100;bad;7" };
        desc.BuildRandomDict();
        Assert.Equal(new Dictionary<int, int> { { 3, 0 }, { 5, 100 } }, desc.RandomDict);
        // Draws are only checked to fall among the parsed levels; the test does not claim that a
        // weight of 0 is never drawn.
        for (int i = 0; i < 20; i++)
            Assert.Contains(desc.GetRandomLevel(), new[] { 3, 5 });
        // With only one entry, whose weight is 0, that level is still the result (4).
        desc.szRandom = "4,0";
        desc.BuildRandomDict();
        Assert.Equal(4, desc.GetRandomLevel());
        // A desc on which BuildRandomDict was never called gives level 0.
        Assert.Equal(0, new CarAILevelDesc().GetRandomLevel());
    }

    [Fact]
    public void EndlessGroupsParseRangesAndSingleIds()
    {
        // "3-5,10" expands to ids 3, 4 and 5 with weight 10. The empty group between ";;" is
        // skipped, "7,20" is a single id, and ",4", which has no ids, is dropped, giving 2 groups.
        List<WeightData> list = EndlessDesc.MakeGroupList("3-5,10;;7,20;,4");
        Assert.Equal(2, list.Count);
        Assert.Equal(new List<int> { 3, 4, 5 }, list[0].datas);
        Assert.Equal(10, list[0].weight);
        Assert.Equal(new List<int> { 7 }, list[1].datas);
        Assert.Equal(20, list[1].weight);
    }
}
