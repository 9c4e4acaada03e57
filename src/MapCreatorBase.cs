/*
 * Lays out race road grids in world space and tracks how far the built road reaches. Subclasses
 * build MapGrid lists with CreateGroupGrid and pass each grid, together with its predecessor, to
 * ShowMapGrid. ShowMapGrid moves the shared _posX/_posZ cursor, takes a pooled road object from
 * the grid buffer, places it and sets its tiled texture. Turns between Forward and Right record
 * auto-steer points, and CalculateRoadLength converts the last placed grid into CurTotalLength.
 * StartNew must run first, because it creates the point list and clears the start position and the
 * totals.
 */
using Game;
using LuaFramework;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
/// <summary>
/// 创建地图基类
/// </summary>
public abstract class MapCreatorBase
{
    protected const float ScheduleMeshLength = 2f;
    protected const float Grid_Texture_Width = 12;
    protected MapInfo mapInfo;
    protected Vector3 _startPos = Vector3.zero;
    protected Vector3 _continuePos = Vector3.zero;
    /// <summary>
    /// Auto-direction grid used as the predecessor of a map's first grid.
    /// </summary>
    protected readonly MapGrid _originGrid;
    protected int _startGroup = 0;
    protected float _posZ;
    protected float _posX;
    protected List<Vector3> _autoPoints;
    /// <summary>
    /// In play mode this is the race manager's shared pool, so Stop frees road objects through it.
    /// Outside play mode a separate buffer is created.
    /// </summary>
    protected GridMeshBuffer _gridBuffer { get; private set; }

    public float maxSpeed { get; protected set; }
    public MapCreatorBase()
    {
        _originGrid = new OriginMapGrid(E_MapGridDir.Auto);
        _gridBuffer = Application.isPlaying ? RaceMgr.Inst.gridBuffer : new GridMeshBuffer();
    }

    /// <summary>
    /// 当前总长度,不包含最终路面的长度
    /// 当 AmountTotalLength = CurTotalLength时
    /// 说明有单个路面超过了默认最终路面的长度
    /// </summary>
    public float CurTotalLength { get; protected set; }

    /// <summary>
    /// 总共的长度
    /// </summary>
    public float AmountTotalLength { get; protected set; }

    /// <summary>
    /// 最终路面长度
    /// </summary>
    public float DefaultFinishLength { get; protected set; }

    public virtual void StartNew()
    {
        InitParams();
        CurTotalLength = 0;
    }
    public virtual void StartRenew(int startGridIndex)
    {

    }

    public virtual void Stop()
    {
        ResetMap();
    }

    public float GetStartLength()
    {
        return GetAbsLength(_startPos.x, _startPos.z);
    }

    public Vector3 GetStartPos()
    {
        return _startPos;
    }

    public Vector3 GetContinuePos()
    {
        return _continuePos;
    }

    /// <summary>
    /// Points are added only at turns, so an index past the last turn yields Vector3.zero.
    /// </summary>
    public Vector3 GetNextAutoPoint(int autoIndex)
    {
        if (autoIndex >= _autoPoints.Count)
        {
            return Vector3.zero;
        }
        return _autoPoints[autoIndex];
    }

    public MapGrid ShowMapGrid(MapGrid grid, MapGrid lastGrid)
    {
        return ShowMapGrid(grid, lastGrid, false);
    }

    /// <summary>
    /// The cursor moves by the previous grid's size. Example, Forward after Forward: a previous
    /// length of 20 and a gap g move _posZ by -(20 + g). If the new grid is Right-aligned and 2
    /// narrower, _posX also moves by -2. Alignment offsets apply only once an earlier grid has set
    /// _startPos. On a turn, the previous grid's position is stored as an auto point.
    /// </summary>
    protected MapGrid ShowMapGrid(MapGrid grid, MapGrid lastGrid, bool isEnd = false)
    {
        float gridGap = GameDefine.Edit_Grid_Gap;
        RoadItem road = null;
        if (isEnd)
        {
            road = _gridBuffer.GetGrid(mapInfo.finalTexture);
            ExtendTool.AddMissingComponent<RoadFinish>(road.gameObject);
            CalculateRoadLength(lastGrid);
            SetEndGrid(road, grid, lastGrid, gridGap);
        }
        else
        {
            // A grid named "undefined" gets no road object but still advances the cursor. The road
            // object is named after the grid index so it can be freed by name later.
            if (grid.name != "undefined")
            {
                road = _gridBuffer.GetGrid(grid.name);
                road.name = grid.index.ToString();
            }
            if (grid.dir == E_MapGridDir.Forward)
            {
                if (lastGrid.dir == E_MapGridDir.Right)
                {
                    _posX -= (lastGrid.length - grid.width);
                    _posZ -= (lastGrid.width + gridGap);
                    PushAutoTurnPoints(lastGrid.position());
                }
                else
                {
                    _posZ -= (lastGrid.length + gridGap);
                    if (_startPos != Vector3.zero)
                    {
                        if (grid.aligne == E_MapGridAligne.Right)
                        {
                            var offset = lastGrid.width - grid.width;
                            _posX -= offset;
                        }
                    }
                }
            }
            else
            {
                if (lastGrid.dir == E_MapGridDir.Forward)
                {
                    _posX -= (lastGrid.width + gridGap);
                    _posZ -= (lastGrid.length - grid.width);
                    PushAutoTurnPoints(lastGrid.position());
                }
                else
                {
                    _posX -= (lastGrid.length + gridGap);
                    if (_startPos != Vector3.zero)
                    {
                        if (grid.aligne == E_MapGridAligne.Left)
                        {
                            var offset = lastGrid.width - grid.width;
                            _posZ -= offset;
                        }
                    }
                }
            }
            // The previous grid's lift height is used, not the new grid's.
            grid.SetPositon(_posX, _posZ, lastGrid.liftHeight);
            if (road != null)
            {
                road.transform.position = grid.position();
                SetGridMat(road, grid, lastGrid, -_posZ, _posX);
                road.gameObject.layer = LayerMask.NameToLayer("Road");
            }
        }
        if (road != null)
        {
            grid.roadTrans = road.transform;
        }

        // The first grid shown fixes the start point at half its width to the side and at
        // OriginLength. GetStartLength later subtracts this point's length from every grid length.
        if (_startPos == Vector3.zero)
        {
            _startPos = new Vector3(-grid.width / 2, 0, GameDefine.OriginLength);
        }

        return grid;
    }

    protected virtual void SetEndGrid(RoadItem road, MapGrid grid, MapGrid lastGrid, float gridGap)
    {

    }

    /// <summary>
    /// AmountTotalLength only grows, so DefaultFinishLength is how far the longest length seen
    /// exceeds the current one, and it is 0 when the current length is the longest.
    /// </summary>
    protected void CalculateRoadLength(MapGrid lastGrid)
    {
        CurTotalLength = GetGridLength(lastGrid);
        AmountTotalLength = Math.Max(CurTotalLength, AmountTotalLength);
        DefaultFinishLength = AmountTotalLength - CurTotalLength;
    }

    /// <summary>
    /// Grid indices continue from the list's last grid, or start at 1 for an empty list. The 0
    /// passed to the constructor is overwritten.
    /// </summary>
    protected void CreateGroupGrid(List<MapGrid> mapGrids, int groupId, int groupIndex, string roadTex = "")
    {
        var groupInfo = TableMgr.GetInstance().GetGridGroupDesc(groupId);

        //循环生成所有路面
        MapGrid grid = null;
        for (int j = 0; j < groupInfo.blocks.Count; j++)
        {
            var gridinfo = TableMgr.GetInstance().GetGridDesc(groupInfo.blocks[j]);
            grid = CreateMapGrid(0, groupInfo.blocks[j], groupIndex, groupId, j, gridinfo);

            if (grid != null)
            {
                int count = mapGrids.Count;
                grid.index = count > 0 ? mapGrids[count - 1].index + 1 : 1;
                grid.RoadTexture = roadTex;
                mapGrids.Add(grid);
            }
        }
    }

    /// <summary>
    /// |x| + |z| is used as the distance along the road. Example: a grid at (-4, -100) with length
    /// 20 and width 8 reaches 104 + 20 + 4 = 128, minus the start length.
    /// </summary>
    protected float GetGridLength(MapGrid mapGrid)
    {
        return GetAbsLength(mapGrid.GetPosX(), mapGrid.GetPosZ()) + mapGrid.length + mapGrid.width / 2 - GetStartLength();
    }

    protected float GetAbsLength(float x, float z)
    {
        return Math.Abs(x) + Math.Abs(z);
    }

    #region 辅助方法

    private void InitParams()
    {
        _autoPoints = new List<Vector3>();
        _startPos = Vector3.zero;
        AmountTotalLength = 0;
        DefaultFinishLength = 0;
        mapInfo = null;
    }

    private void ResetMap()
    {
        DestoryMapRoot();
    }

    protected void DestoryMapRoot()
    {
        _gridBuffer.FreeAll();
    }

    private void PushAutoTurnPoints(Vector3 autoPoint)
    {
        _autoPoints.Add(autoPoint);
    }

    /// <summary>
    /// Texture offsets come from the cursor position wrapped to a 12-unit tile. Example: a -_posZ
    /// of 30 gives 30 % 12 = 6, so the offset is 0.5. C# % keeps the sign, so a _posX of -18 gives
    /// -0.5 before scaleX is subtracted. Reading .material gives each renderer its own material
    /// instance.
    /// </summary>
    private void SetGridMat(RoadItem road, MapGrid grid, MapGrid lastGrid, float curUvZ, float curUvX)
    {
        var meshRenderers = road.GetComponentsInChildren<MeshRenderer>();
        string roadTex = grid.RoadTexture;
        if (string.IsNullOrEmpty(roadTex))
        {
            roadTex = mapInfo.roadTexture;
        }
        var roadTexture = ResourceMgr.LoadRoadTexture(roadTex);
        // scaleZ goes on local X and scaleX on local Z, in the same order as the texture scale set
        // below.
        road.transform.localScale = new Vector3(grid.scaleZ, 1, grid.scaleX);
        foreach (var meshRenderer in meshRenderers)
        {
            if (meshRenderer != null)
            {
                var mat = meshRenderer.material;
                mat.SetTexture("_MainTex", roadTexture);
                var curUvZSub = (curUvZ % Grid_Texture_Width) / Grid_Texture_Width;
                var curUvXSub = (curUvX % Grid_Texture_Width) / Grid_Texture_Width - grid.scaleX;
                mat.mainTextureOffset = new Vector2(curUvZSub, curUvXSub);
                mat.mainTextureScale = new Vector2(grid.scaleZ, grid.scaleX);
            }
        }
        roadTexture = null;
    }

    private MapGrid CreateMapGrid(int index, int gridId, int groupIndex, int groupId, int innerIndex, GridDesc gridinfo)
    {

        return new MapGrid(index, gridId, groupIndex, groupId, innerIndex, gridinfo.resId, (E_MapGridDir)gridinfo.dir, gridinfo.width, gridinfo.length, gridinfo.height, (E_MapGridAligne)gridinfo.align, gridinfo.liftHeight);
    }

    /// <summary>
    /// Builds a Forward grid one index before firstGrid and copies its group data, height,
    /// alignment and lift height. It gets inner index -1, resource id 1 and the given width and
    /// length.
    /// </summary>
    protected MapGrid CreateResurgenceGrid(MapGrid firstGrid, float width, float length)
    {

        MapGrid grid = new MapGrid(firstGrid.index - 1, firstGrid.gridId, firstGrid.groupIndex, firstGrid.groupId,
           -1, 1, E_MapGridDir.Forward, width, length, firstGrid.height, firstGrid.aligne, firstGrid.liftHeight);
        return grid;
    }

    #endregion

    /// <summary>
    /// Null until a subclass creates mapInfo.
    /// </summary>
    public List<MapGrid> RoadList
    {
        get
        {
            if (mapInfo != null)
            {
                return mapInfo.mapGrids;
            }
            return null;
        }
    }


    public abstract void Update();
    public abstract void StartContinue();
    protected abstract void CreateRoad();
    protected abstract void DoCreateRoad();
    protected abstract void ShowSchedules();
}
