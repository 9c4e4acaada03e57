/*
 * Builds endless-mode road on demand. Whenever the built road reaches no more than 150 units
 * beyond the car's run length, EndlessRandom chooses another group, which is then expanded into
 * grids and shown. Update does this every 100th frame. In the same pass it frees at most one
 * passed grid and applies a queued region change once the car passes its trigger distance. Region
 * changes are queued as groups from a new region are created. StartRenew rebuilds the remaining
 * road after a revive, starting with a straight grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LuaFramework;
using Game;

public class MapCreatorEndless : MapCreatorBase
{
    private readonly EndlessRandom endlessRandom = new EndlessRandom();
    /// <summary>
    /// List position of the next grid to show. DoCreateRoad advances it, and DestroyOverdue steps
    /// it back when the head grid is removed, so it stays aligned with mapGrids.
    /// </summary>
    private int gridIndex = 0;
    private int groupIndex = 0;
    private MapGrid lastGrid;
    private float LastChangeWeatherMiles;//最后一次变换天气的时候的路程
    private bool NeedDoReviveRoad = false;
    /// <summary>
    /// 当前可换的地域id
    /// </summary>
    int CurEndlessIndex = 0;

    /// <summary>
    /// Pending region changes, oldest first, keyed by road length. SwitchSkyColor only looks at the
    /// head.
    /// </summary>
    Queue<KeyValuePair<int, RegionTriggerData>> nextRegionList = new Queue<KeyValuePair<int, RegionTriggerData>>();
    /// <summary>
    /// 当前的风格
    /// </summary>
    int CurStyle = 0;
    /// <summary>
    /// Clear runs before base.StartNew so the random picker is reset before the first group is
    /// drawn. The style runs from 1 to EndlessMaxStyleNum inclusive, because Unity's integer Range
    /// excludes its upper bound. A _startGroup of -1 marks a fresh run for StartContinue.
    /// </summary>
    public override void StartNew()
    {
        Clear();
        base.StartNew();
        var styleMaxNum = Excel_Conf.GetConfigIntValue("EndlessMaxStyleNum");
        CurStyle = UnityEngine.Random.Range(1, styleMaxNum + 1);
        lastGrid = _originGrid;
        CreateRoad();

        _startGroup = -1;
        LastChangeWeatherMiles = 0;
    }

    /// <summary>
    /// 该方法依然有些问题：
    /// 这个方法的实质是使用同一个地图集制造的数据，使用同一个
    /// 根据Race中Start的Continue过程，这个方法只是在地图这一块重新更改了地图数据，没办法把当前地图使用的
    /// 变量用起来。还有一个比较直接的问题就是，当使用这个方法的时候，调用Create(继续)创建地图对象的时候
    /// Create所用的startGridIndex在进入这个方法的时候可以说是不准确的，因为调用这个方式的地方是按照当前路程的
    /// 下标，可是在这个方式里面我对集装箱路线做了一些处理，使得这个路面对象的下标发生了变更（同时，我也
    /// 没有修改外面调用函数时候的下标值）。仍然比较危险。
    /// 部分静态变量使用很不安全，使用该方法多次后，字段信息没办法重置
    /// </summary>
    /// <param name="startGridIndex"></param>
    public override void StartRenew(int startGridIndex)
    {
        base.StartRenew(startGridIndex);
        lastGrid = _originGrid;
        // The grid is looked up by its index field, since passed grids have been removed from the
        // front of the list.
        var listIndex = GetGroupIndex(startGridIndex + 1);
        _startGroup = listIndex;

        // Resetting to 0, with lastGrid at the origin, makes DoCreateRoad lay out every remaining
        // grid again, starting from the revive grid.
        gridIndex = 0;

        var CurrentGrid = mapInfo.mapGrids[listIndex];
        _posX = CurrentGrid.position().x;
        _posZ = CurrentGrid.position().z;
        MapGrid resurgenceGrid;
        if (CurrentGrid.dir == E_MapGridDir.Forward)
        {
            // A straight revive grid of length 36 keeps the current width for Forward grids. Other
            // grids get length 72 and a width of at least 8.
            resurgenceGrid = CreateResurgenceGrid(CurrentGrid, CurrentGrid.width, 36);
        }
        else
        {
            resurgenceGrid = CreateResurgenceGrid(CurrentGrid, Math.Max(8f, CurrentGrid.width), 72);
        }

        //去掉原先的地图组信息
        mapInfo.mapGrids = mapInfo.mapGrids.Where(p => p.groupIndex >= CurrentGrid.groupIndex).ToList();
        {
            mapInfo.mapGrids.Insert(0, resurgenceGrid);
            resurgenceGrid.RoadTexture = CurrentGrid.RoadTexture;
        }
        // Makes the coins created in this pass carry the revive flag. DoCreateRoad clears the flag
        // afterwards.
        NeedDoReviveRoad = true;
        DoCreateRoad();

        _continuePos = resurgenceGrid.position() + new Vector3(-resurgenceGrid.width / 2, 0, GameDefine.OriginLength);
    }

    public override void Stop()
    {
        base.Stop();
    }

    public override void Update()
    {
        if (UnityEngine.Time.frameCount % 100 == 0)
        {
            CreateGroup();
            DestroyOverdue();
            SwitchSkyColor();
        }
    }

    public override void StartContinue()
    {
        if (_startGroup >= 0)
        {
            // After a revive, the weather stored in mapInfo, which SwitchSkyColor keeps current,
            // is reapplied. A fresh run uses the current region's weather instead.
            WeatherMgr.GetInstance().ChangeWeather(mapInfo.weather, mapInfo.skyColor, false);
        }
        else
        {
            WeatherMgr.GetInstance().ChangeWeather(endlessRandom.GetRegionWeather(CurStyle), mapInfo.skyColor, false);
        }
    }
    protected override void CreateRoad()
    {
        _posX = 0;
        _posZ = 0;
        CreateGroup();
    }

    /// <summary>
    /// The loop bound is read once, so grids appended during the loop wait for the next call. Coins
    /// are created once per group, at its first grid.
    /// </summary>
    protected override void DoCreateRoad()
    {
        for (int count = mapInfo.mapGrids.Count, i = gridIndex; i < count; i++)
        {
            gridIndex++;
            var grid = mapInfo.mapGrids[i];
            if (i >= mapInfo.mapGrids.Count)
            {
                Debugger.Log(string.Format("错误！ 数量 i：{0}, count:{1}", i, mapInfo.mapGrids.Count));
            }
            lastGrid = ShowMapGrid(grid, lastGrid);
            if (grid != null && grid.groupInnerIndex == 0)
            {
                SceneObjMgr.GetInstance().CreateCoin(grid.groupId, grid.position(), true, NeedDoReviveRoad, CurStyle);
            }
        }
        NeedDoReviveRoad = false;
        CalculateRoadLength(lastGrid);
    }
    protected override void ShowSchedules()
    {
    }

    void Clear()
    {
        gridIndex = 0;
        groupIndex = 0;
        endlessRandom.Reset();
        nextRegionList.Clear();
        CurEndlessIndex = 0;
    }
    /// <summary>
    /// 创建符合要求的道路数据
    /// </summary>
    void CreateGroup()
    {
        while (NeedCreateGroup())
        {
            DoCreateGroup();
        }
    }

    bool NeedCreateGroup()
    {
        // CreateGroup keeps adding groups until the built road reaches more than 150 units ahead
        // of the car.
        return GetRestRoadLength() <= 150f;
    }

    void DoCreateGroup()
    {
        CreateGroupInfo();
        DoCreateRoad();
    }

    /// <summary>
    /// CreateGoupId must run before the region getters, because it is the call that may advance the
    /// region.
    /// </summary>
    void CreateGroupInfo()
    {
        var mapGridList = mapInfo == null ? new List<MapGrid>() : mapInfo.mapGrids;
        var groupId = endlessRandom.CreateGoupId(CurTotalLength);
        var regionId = endlessRandom.GetRegionId();
        var regionColor = endlessRandom.GetRegionColor(CurStyle);
        var regionWeather = endlessRandom.GetRegionWeather(CurStyle);
        // The first group creates mapInfo and sets the starting speed and ground color at once.
        // Later region changes are deferred through nextRegionList.
        if (mapInfo == null)
        {
            mapInfo = new MapInfo(regionColor, mapGridList, regionWeather, "zhongdian");
            maxSpeed = endlessRandom.GetRegionSpeed();
            SceneColorDesc sceneColorDesc = TableMgr.GetInstance().GetSceneColorDesc(regionColor);
            var nextBottomColor = new Color(sceneColorDesc.groundR / 255f, sceneColorDesc.groundG / 255f, sceneColorDesc.groundB / 255f);
            RaceMgr.Inst.CurRaceMode.ChangeBottomColor(nextBottomColor);
        }
        else if (CurEndlessIndex != regionId)
        {
            //完成特效变换
            SceneColorDesc sceneColorDesc = TableMgr.GetInstance().GetSceneColorDesc(regionColor);
            var nextSkyColor = new Vector4(sceneColorDesc.R / 255f, sceneColorDesc.G / 255f, sceneColorDesc.B / 255f);
            var nextBottomColor = new Color(sceneColorDesc.groundR / 255f, sceneColorDesc.groundG / 255f, sceneColorDesc.groundB / 255f);
            mapInfo.SetRoadTexture(regionColor);
            // The key is the road length where the new region began, truncated to int. Color
            // channels are scaled from 0-255 to 0-1.
            nextRegionList.Enqueue(new KeyValuePair<int, RegionTriggerData>((int)endlessRandom.GetLastRange(), new RegionTriggerData(nextSkyColor, nextBottomColor, regionWeather, endlessRandom.GetRegionSpeed())));

        }
        CurEndlessIndex = regionId;
        groupIndex++;
        CreateGroupGrid(mapGridList, groupId, groupIndex, mapInfo.roadTexture);

    }

    float GetRestRoadLength()
    {
        return CurTotalLength - CarMgr.GetInstance().GetCarRunLength();
    }

    float GetGridOverdueLength(MapGrid grid)
    {
        return CarMgr.GetInstance().GetCarRunLength() - GetGridFarPoint(grid);
    }

    float GetGridFarPoint(MapGrid grid)
    {
        // Same far-end measure as GetGridLength, but without subtracting the start length.
        return GetAbsLength(grid.GetPosX(), grid.GetPosZ()) + grid.length + grid.width / 2;
    }

    /// <summary>
    /// 销毁过期道路
    /// </summary>
    void DestroyOverdue()
    {
        // Only the head grid is checked, so at most one grid is freed per call, once the car is
        // more than 100 units past its far end. The name freed is the one ShowMapGrid gave the
        // road object.
        var mapGrid = mapInfo.mapGrids[0];
        if (GetGridOverdueLength(mapGrid) > 100f)
        {
            _gridBuffer.FreeGridByName(mapGrid.index.ToString());
            --gridIndex;
            mapInfo.mapGrids.RemoveAt(0);
        }
    }

    /// <summary>
    /// 切换天空
    /// </summary>
    void SwitchSkyColor()
    {
        if (nextRegionList.Count <= 0)
        {
            return;
        }
        var triggerLength = nextRegionList.First().Key;
        if (CarMgr.GetInstance().GetCurRunLength() > triggerLength)
        {
            // Triggers within 10 units of the last change are dequeued without a change.
            var trigger = nextRegionList.Dequeue();
            // Example: after a change at 500, a trigger at 505 is only dequeued. A trigger at 520
            // applies weather, sky, speed and ground color and becomes the new reference point.
            if (triggerLength > LastChangeWeatherMiles + 10f)
            {
                LastChangeWeatherMiles = trigger.Key;
                var regionData = trigger.Value;
                WeatherMgr.GetInstance().ChangeWeather(trigger.Value.weather, regionData.skyColor, true);
                mapInfo.skyColor = regionData.skyColor;
                mapInfo.weather = trigger.Value.weather;
                CarMgr.GetInstance().PlayerCarMaxSpeed = regionData.maxSpeed;
                RaceMgr.Inst.CurRaceMode.ChangeBottomColor(regionData.GroundColor);
            }
        }
    }

    private int GetGroupIndex(int gridIndex)
    {
        // Returns -1 when no grid has that index.
        return mapInfo.mapGrids.FindIndex(p => p.index == gridIndex);
    }
}
