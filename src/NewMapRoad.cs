/*
 * Turns the current level's table data into a list of map grids, lays them out as road pieces
 * under one root object, and tracks the lengths and turn points that other systems read. CreateMap
 * builds the grid list in CreateGroupGrid and then places it in DoShowRoad. DoShowRoad walks the
 * list with a position cursor along X and Z and hands each grid to ShowMapGrid. On a revive, the
 * build starts from a later group with an extra straight grid in front, while the full level
 * length is kept so fail rewards still measure against the whole track. GetNextAutoPoint, IsLeft
 * and FindPosAndFwd read state that only exists after a build.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class NewMapRoad
{

    private MapInfo _mapInfo = null;

    /// <summary>
    /// Positions of the grids where the road turns, in build order.
    /// </summary>
    private List<Vector3> _autoPoints = null;

    private Vector3 _startPos;

    /// <summary>
    /// Length of the track as built this time, set when the end grid is placed.
    /// </summary>
    private float _curTotalLength = 0f;
    /// <summary>
    /// Longest built length since the last fresh start; it is kept across revive rebuilds.
    /// </summary>
    private float _levelTotalLength = 0f;
    /// <summary>
    /// Part of the level skipped by a revive, added back to the run length in GetCurMapFailReward.
    /// </summary>
    private float _defaultFinishLength = 0f;

    private int _lastGridIndex = 0;
    private int _gridTotal = 0;

    public RoadItem finishItem;

    /// <summary>
    /// Groups with an id below this are left out of the built road.
    /// </summary>
    private int _startGroup = 0;

    /// <summary>
    /// First placed grid; its width sets _startPos and its direction decides IsLeft.
    /// </summary>
    private MapGrid _firstGrid = null;

    /// <summary>
    /// Layout cursor: the world X and Z of the grid placed most recently.
    /// </summary>
    private float _posZ = 0;
    private float _posX = 0;

    /// <summary>
    /// Virtual grid with Auto direction that stands before the first real grid, so the first
    /// placement has a previous grid to offset from.
    /// </summary>
    private readonly MapGrid _originGrid = null;

    /// <summary>
    /// World distance over which the road texture repeats once, used for UV offsets.
    /// </summary>
    private readonly float Grid_Texture_Width = 12f;

    public MapInfo mapInfo
    {
        get { return _mapInfo; }
    }

    public float TotalLength
    {
        get { return _curTotalLength; }
    }

    public float LevelTotalLength
    {
        get { return _levelTotalLength; }
    }

    public float DefaultFinishLength
    {
        get { return _defaultFinishLength; }
    }

    private static NewMapRoad _inst = null;
    public static NewMapRoad Inst()
    {
        if (_inst == null) { _inst = new NewMapRoad(); }
        return _inst;
    }


    private GameObject m_MapRoot;
    private GameObject MapRoot
    {
        get
        {
            if (m_MapRoot == null) 
            {
                m_MapRoot = new GameObject();
                m_MapRoot.name = "MapRoot";
                m_MapRoot.transform.position = Vector3.zero;
            }
            return m_MapRoot;
        }
    }

    public NewMapRoad()
    {
        _originGrid = new OriginMapGrid(E_MapGridDir.Auto);
    }

    /// <summary>
    /// A positive dieGridIndex is looked up in the grid list of the previous build, so a revive
    /// needs an earlier CreateMap; zero or less starts the level fresh.
    /// </summary>
    public void CreateMap(int dieGridIndex = 0)
    {
        if (dieGridIndex > 0)
        {
            SetStartGroup(GetGroupId(dieGridIndex));
        }
        else
        {
            _levelTotalLength = 0f;
            ResetStartGroup();
        }

        // Cleared before the rebuild; SetEndGrid sets it again once the end grid is placed.
        _defaultFinishLength = 0f;

        _gridTotal = 0;
        // The grid list must exist before ShowRoad lays it out.
        CreateGroupGrid();
        ShowRoad();

        //更新天空颜色、环境音效
        if (CameraMgr.g_Init != null)
        {
            CameraMgr.g_Init.ChangeSkyColor();
        }
        //更新跑车速度
        CarMgr.GetInstance().UpdateCarMoveSpeed();

		//更新跑道迷雾位置
		if (CameraMgr.g_Init) {
			CameraMgr.g_Init.UpdateRunPos ();
		}
    }

    /// <summary>
    /// Width of the first grid in the table list, not of any revive grid inserted during layout.
    /// </summary>
    public float GetOneGridWidth()
    {
        return _mapInfo.roadGrids[0].width;
    }

    public Vector4 skyColor()
    {
        return _mapInfo.skyColor;
    }

    public void ShowRoad()
    {
        DoShowRoad();
    }

    public Vector3 GetNextAutoPoint(int index)
    {
        // Past the last turn point, Vector3.zero is returned instead of throwing.
        if (index >= _autoPoints.Count)
        {
            return Vector3.zero;
        }

        return _autoPoints[index];
    }

    public Vector3 GetOriginVector()
    {
        return _startPos;
    }

    public float GetStartLength()
    {
        // Distance is measured as |x| + |z|, matching a layout that moves only along the X and Z
        // axes; a start of (-6, 0, 10) gives 16.
        return Math.Abs(_startPos.x) + Math.Abs(_startPos.z);
    }

    public bool IsLeft()
    {
        // Needs a completed layout, since _firstGrid is set while grids are placed.
        return _firstGrid.dir == E_MapGridDir.Forward;
    }

    public float getRunLength(Vector3 curPos)
    {
        return Math.Abs(curPos.x) + Math.Abs(curPos.z);
    }

    public decimal GetCurMapSucceedReward()
    {
        int curMapLevel = Global.gPlayerData.iMapLevel;
        RoadDesc road_dec = Game.TableMgr.GetInstance().GetRoadDesc(curMapLevel);

        decimal singleEarining = PowerUpMgr.getEarnings(UIGameMain.Instance.m_MergeCarMgr._curArrItem);
        decimal total = singleEarining * 3 * (decimal)road_dec.reward;
        return total;
    }

    public decimal GetCurMapFailReward()
    {
        decimal succeedreward = GetCurMapSucceedReward();
        float carRunLength = CarMgr.GetInstance().GetCarRunLength();
        // Full level 500 and revive rebuild 300 give a default finish of 200; driving 100 more
        // then gives (100 + 200) / 500 * 0.8 = 0.48 of the success reward.
        float rate = ((carRunLength + _defaultFinishLength) / _levelTotalLength) * 0.8f;
       
        return succeedreward * (decimal)rate;
    }

    public void PlayFinishEffect()
    {
        PageMgr.ShowPage<UIPlayEffect>();
    }

    private int GetGroupId(int gridIndex)
    {
        return _mapInfo.roadGrids[gridIndex].groupId;
    }

    public void ResetStartGroup()
    {
        _startGroup = 0;
    }

    public void SetStartGroup(int groupId)
    {
        // Restarts one group before the one where the car died and never moves back before an
        // earlier revive point: from 0, dying in group 3 gives 2, and then dying in group 2 keeps
        // 2.
        _startGroup = Math.Max(_startGroup, groupId - 1);
    }

    private void DestoryMapRoad()
    {
        if (m_MapRoot != null)
        {
            UnityEngine.GameObject.Destroy(m_MapRoot);
            m_MapRoot = null;
        }
    }

    private void DoShowRoad()
    {
        // Per-build state is reset here because ShowRoad may run again on the same instance.
        _autoPoints = new List<Vector3>();

        _firstGrid = null;

        _posZ = 0;
        _posX = 0;

        MapGrid lastGrid = _originGrid;

        float gridGap = GameDefine.Edit_Grid_Gap;

        bool isResurgence = false;

        DestoryMapRoad();

        int total = _mapInfo.roadGrids.Count;
        for (int index = 0; index < total; index++)
        {
            MapGrid grid = _mapInfo.roadGrids[index];

            // Skipped groups only set a flag; the first kept grid after them gets a revive grid in
            // front of it.
            if (grid.groupId < _startGroup)
            {
                isResurgence = true;
            }
            else
            {
                //如果上一个grid需要复活
                if (isResurgence)
                {
                    isResurgence = false;

                    //根据当前grid类型创建复活区域
                    MapGrid resurgenceGrid;

                    // The revive grid is always a forward straight. It is 36 long with the next
                    // grid's width when that grid runs forward, otherwise 72 long and at least 8
                    // wide. It is placed but never added to the grid list.
                    if (grid.dir == E_MapGridDir.Forward)
                    {
                        resurgenceGrid = CreateResurgenceGrid(grid, grid.width, 36f);
                    }
                    else
                    {
                        resurgenceGrid = CreateResurgenceGrid(grid, Math.Max(8f, grid.width), 72f);
                    }

                    lastGrid = ShowMapGrid(resurgenceGrid, lastGrid, gridGap, false);
                }

                // The last list entry is the FinalMapGrid appended in CreateGroupGrid, so it
                // becomes the end piece.
                lastGrid = ShowMapGrid(grid, lastGrid, gridGap, index == (total - 1));
            }
        }
    }

    private MapGrid ShowMapGrid(MapGrid grid, MapGrid lastGrid, float gridGap, bool isEnd = false)
    {
        RoadItem item = null;

        // SetEndGrid positions the end piece from the cursor, and the cursor itself does not move.
        if (isEnd)
        {
            //终结点
            item = ResourceMgr.LoadRoad(_mapInfo.finalTexture);
            item.transform.SetParent(MapRoot.transform);
            item.gameObject.AddMissingComponent<RoadFinish>();
            item.gameObject.layer = UnityEngine.LayerMask.NameToLayer("Road");

            //设备当前区域位置以及材质
            SetEndGrid(item, grid, lastGrid, _posX, _posZ, gridGap);

            finishItem = item;
        }
        else
        {
            //普通赛道
            if(grid.name != "undefined")
            {
                item = ResourceMgr.LoadRoad(grid.name);
			    item.name = grid.index.ToString();
                item.gameObject.layer = UnityEngine.LayerMask.NameToLayer("Road");
                item.transform.SetParent(MapRoot.transform);
            }

            //如果当前地图与上一个地图方向相同
            if (grid.dir == E_MapGridDir.Forward)
            {
                //如果上一个地图2方向不同，修正位置
                if (lastGrid.dir == E_MapGridDir.Right)
                {
                    _posX -= (lastGrid.length - grid.width);
                    _posZ -= (lastGrid.width + gridGap);

                    PushAutoTurnPoints(lastGrid.position());
                    CreateAICorner(lastGrid.roadTrans);
                    CreateRoadComponent(lastGrid.roadTrans);
                }
                else
                {
                    // Straight run along -Z by the previous length plus the gap; length 36 and gap
                    // 2 move the cursor from -40 to -78.
                    _posZ -= (lastGrid.length + gridGap);

                    //如果是第一块 部分地图 则要修正横向位置
                    if (_firstGrid != null && grid.aligne == E_MapGridAligne.Right)
                    {
                        float xwidth = lastGrid.width - grid.width;
                        _posX -= xwidth;
                    }
                }
            }
            else
            {
                // Turning from forward into the other direction mirrors the case above with the X
                // and Z roles swapped.
                if (lastGrid.dir == E_MapGridDir.Forward)
                {
                    //设置位置
                    _posX -= (lastGrid.width + gridGap);
                    _posZ -= (lastGrid.length - grid.width);

                    PushAutoTurnPoints(lastGrid.position());
                    CreateAICorner(lastGrid.roadTrans);
                    CreateRoadComponent(lastGrid.roadTrans);
                }
                else
                {
                    _posX -= (lastGrid.length + gridGap);

                    // Left-aligned grids shift along -Z by the width difference instead.
                    if (_firstGrid != null && grid.aligne == E_MapGridAligne.Left)
                    {
                        float zwidth = lastGrid.width - grid.width;
                        _posZ -= zwidth;
                    }
                }
            }

            // The height comes from the previous grid's lift height, so a lift shows on the grid
            // after it.
            grid.SetPositon(_posX, _posZ, lastGrid.liftHeight);

            if(item != null)
            {
                item.transform.position = grid.position();

                // The cursor is passed as UV coordinates with Z negated, so neighbouring pieces
                // continue the texture.
                SetGridMat(item, grid, lastGrid, -_posZ, _posX);
            }

            lastGrid = grid;
        }

        if (item != null)
        {
            // FindPosAndFwd later matches grids by this transform.
            grid.roadTrans = item.transform;
        }
        //第一块地图 修正初始位置
        if (_firstGrid == null)
        {
            _firstGrid = grid;
            // The start sits half the first grid's width in -X and at GameDefine.OriginLength in
            // Z.
            _startPos = new Vector3(-_firstGrid.width / 2, 0, GameDefine.OriginLength);
        }

        return grid;
    }

    private void CreateRoadComponent(Transform parent)
    {
    }

    private void SetGridMat(RoadItem road, MapGrid grid, MapGrid lastGrid, float curUvZ, float curUvX)
    {
        MeshRenderer[] renders = road.GetComponentsInChildren<MeshRenderer>();
        // Loaded on each call and set on every renderer of the piece; reading material gives each
        // renderer its own material instance.
        Texture roadTexture = ResourceMgr.LoadRoadTexture(mapInfo.roadTexture);

        road.transform.localScale = new Vector3(grid.scaleZ, 1, grid.scaleX);

        foreach (var renderer in renders)
        {
            if (renderer != null)
            {
                renderer.material.SetTexture("_MainTex", roadTexture);

                // Offsets are the position modulo the 12-unit period as a fraction: 30 gives 6 /
                // 12 = 0.5. C# keeps the dividend's sign, so an X of -14 gives -2 / 12 before
                // scaleX is subtracted.
                float zUvOffset = (curUvZ % Grid_Texture_Width) / Grid_Texture_Width;
                float xUvOffset = (curUvX % Grid_Texture_Width) / Grid_Texture_Width - grid.scaleX;

                renderer.material.mainTextureOffset = new Vector2(zUvOffset, xUvOffset);
                renderer.material.mainTextureScale = new Vector2(grid.scaleZ, grid.scaleX);

            }
        }

        roadTexture = null;
    }

    private void PushAutoTurnPoints(Vector3 autoPoint)
    {
        _autoPoints.Add(autoPoint);
    }

    private void SetEndGrid(RoadItem road, MapGrid grid, MapGrid lastGrid, float posX, float posZ, float gridGap)
    {
        MeshRenderer[] renders = road.GetComponentsInChildren<MeshRenderer>();
        Texture finalTexture = ResourceMgr.LoadRoadTexture(_mapInfo.finalTexture);

        // Distance from the start to the far end of the last placed grid: the cursor's |x| + |z|
        // plus that grid's length and half its width, minus the start distance.
        _curTotalLength = Math.Abs(posX) + Math.Abs(posZ) + lastGrid.length + lastGrid.width / 2 - GetStartLength();


        // A revive rebuild is shorter, so the max keeps the full level length from the fresh
        // build, and the difference is the skipped part.
        _levelTotalLength = Math.Max(_curTotalLength, _levelTotalLength);

        _defaultFinishLength = _levelTotalLength - _curTotalLength;
        
        foreach (var renderer in renders)
        {
            if (renderer != null)
            {
                renderer.material.SetTexture("_MainTex", finalTexture);
                road.transform.localScale = new Vector3(grid.scaleX, grid.scaleZ, 1);
                renderer.material.mainTextureScale = new Vector2(grid.scaleX, grid.scaleZ);

                float gap = lastGrid.length + gridGap;
                // The end piece moves one last-grid length plus the gap further along the last
                // grid's direction, and sideways by half the width difference to centre it.
                float width = (lastGrid.width - grid.length) / 2;

                float endZ = posZ - (lastGrid.dir == E_MapGridDir.Forward ? gap : width);
                float endX = posX - (lastGrid.dir == E_MapGridDir.Forward ? width : gap);

                road.transform.position = new Vector3(endX, lastGrid.liftHeight, endZ);
            }
        }

        finalTexture = null;
    }

    private void CreateGroupGrid()
    {
        List<MapGrid> gridList = new List<MapGrid>();

        //读取当前房间配置信息
        int level = Global.gPlayerData.iMapLevel;
        RoadDesc roadDesc = Game.TableMgr.GetInstance().GetRoadDesc(level);

        MapGrid lastGird = null;

        for (int i = 0; i < roadDesc.blocks.Count; i++)
        {
            MapGrid grid = null;
            GridGroupDesc gridGroupDesc = Game.TableMgr.GetInstance().GetGridGroupDesc(roadDesc.blocks[i]);
            for (int j = 0; j < gridGroupDesc.blocks.Count; j++)
            {
                GridDesc gridDesc = Game.TableMgr.GetInstance().GetGridDesc(gridGroupDesc.blocks[j]);

                // Each grid gets a running index across all groups, its group's position in the
                // level as groupId, and its position inside the group.
                grid = CreateMapGrid(_gridTotal, i, j, gridGroupDesc.blocks[j], gridDesc);

                gridList.Add(grid);

                if (grid != null)
                {
                    lastGird = grid;
                }

                _gridTotal++;
            }
        }

        // The end grid is derived from the last created grid, with GameDefine.FinalGridMinWidth
        // passed for both sizes.
        gridList.Add(new FinalMapGrid(lastGird, GameDefine.FinalGridMinWidth, GameDefine.FinalGridMinWidth));

        _mapInfo = new MapInfo(roadDesc.sceneColor, "zhongdian", gridList);
    }

    private MapGrid CreateMapGrid(int index, int groupId, int innerIndex, int gridIndex, GridDesc gridinfo)
    {
        return new MapGrid(index, groupId, innerIndex, gridIndex, gridinfo.resId, (E_MapGridDir)(gridinfo.dir), gridinfo.width, gridinfo.length, gridinfo.height, (E_MapGridAligne)(gridinfo.align), gridinfo.liftHeight);
    }

    private MapGrid CreateResurgenceGrid(MapGrid firstGrid, float width, float length)
    {
        // Copies the identity, height and alignment of the grid it precedes, with resource id 1
        // and forward direction.
        return new MapGrid(firstGrid.index, firstGrid.groupId, firstGrid.innerIndex, firstGrid.gridIndex, 1, E_MapGridDir.Forward, width, length, firstGrid.height, firstGrid.aligne, firstGrid.liftHeight);
    }

    private void CreateAICorner(Transform road)
    {
        // Grids without a road object get no corner.
        if (road == null)
        {
            return;
        }

        GameObject prefab = ResourceMgr.LoadWayPoint("AICorner");
        prefab.transform.SetParent(road.transform);
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localScale = Vector3.one;
        prefab.transform.localEulerAngles = Vector3.zero;
    }

    public void FindPosAndFwd(Transform PosObj, out Vector3 vpos, out Vector3 vDir)
    {
        // Both outputs stay zero when PosObj matches no grid, or matches the last one, which has
        // no next grid to compare with.
        vDir = vpos = Vector3.zero;
        List<MapGrid> roadList = _mapInfo.roadGrids;
        for (int i = 0; i < roadList.Count; i++)
        {
            if (roadList[i].roadTrans == PosObj)
            {
                if (i == roadList.Count - 1)
                    return;
                Vector3 cornerVec = roadList[i].roadTrans.position;
                float posDif = Mathf.Abs(cornerVec.x - roadList[i + 1].roadTrans.position.x);
                float posDifZ = Mathf.Abs(roadList[i].roadTrans.position.z - roadList[i + 1].roadTrans.position.z);
                // A larger gap to the next grid in X means the road runs along -X. With left as
                // the heading, Cross(left, up) is back, so the point moves half the width in -Z.
                // With back as the heading, the cross is right, and subtracting it moves half the
                // width in -X.
                if (posDif > posDifZ)
                {
                    vDir = Vector3.left;
                    vpos = roadList[i].roadTrans.position + Vector3.Cross(vDir, Vector3.up) * roadList[i].width * 0.5f;
                }
                else
                {
                    vDir = Vector3.back;
                    vpos = roadList[i].roadTrans.position - Vector3.Cross(vDir, Vector3.up) * roadList[i].width * 0.5f;
                }
                // The point is then moved 2 units further along the heading.
                vpos = vpos + vDir * 2f;
                break;
            }
            
        }

    }

    public int GetCurMaplRewardDiamonds()
    {
        int curMapLevel = Global.gPlayerData.iMapLevel;
        RoadDesc road_dec = Game.TableMgr.GetInstance().GetRoadDesc(curMapLevel);

        return road_dec.diamonds;
    }


}
