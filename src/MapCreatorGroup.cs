/*
 * Builds road maps for two uses: a preview made from a single group id, and a full level layout
 * with a ground object under it. Both entry methods set isCreateView, start fresh, fill mapInfo
 * with grids and walk the grids through ShowMapGrid, passing each result on as the next lastGrid.
 * The level path also places one coin set per group, closes the main page, then sizes, shows and
 * colors the ground object. SetEndGrid only moves road pieces when isCreateView is true, and it
 * does so by accumulating offsets in _posX and _posZ across calls. DestroyMap undoes the scene
 * state and hides the ground object.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Game;

public class MapCreatorGroup : MapCreatorBase
{
    /// <summary>
    /// Set by each entry method before layout starts: CreateMapByLevel turns it on so SetEndGrid
    /// repositions road pieces, and CreateGroupMap turns it off so pieces stay where they were
    /// placed.
    /// </summary>
    private bool isCreateView = false;
    private const string cfg_SceneBottomName = "SceneBottom";
    private GameObject m_SceneBottom;
    public MapCreatorGroup()
    {

    }

    /// <summary>
    /// Builds a map holding only the grids of groupId, with 1 as their group index, then lays them
    /// out from the origin grid. No final grid and no coins are added on this path.
    /// </summary>
    public void CreateGroupMap(int groupId, int sceneTypeId = 1)
    {
        isCreateView = false;
        StartNew();
        CreateMapInfo(groupId, sceneTypeId);
        DoCreateRoad();
        ShowSchedules();
    }

    /// <summary>
    /// Reads the level from the match road table when isAI is set, otherwise from the regular road
    /// table. The weather id and the sky color come back through the out parameters; the sky color
    /// is resolved from the scene color table by MapInfo.
    /// </summary>
    public void CreateMapByLevel(int Level, bool isAI, out int WeatherID, out Vector4 SkyColor)
    {
        isCreateView = true;
        StartNew();
        RoadDesc CurRoadDesc = default(RoadDesc);
        this._startGroup = 0;
        if (isAI)
        {
            CurRoadDesc = TableMgr.GetInstance().GetMatchRoadDesc(Level);
        }
        else
        {
            CurRoadDesc = TableMgr.GetInstance().GetRoadDesc(Level);
        }

        WeatherID = CurRoadDesc.weatherID;
        this.maxSpeed = CurRoadDesc.speedmax;
        List<MapGrid> roadGrids = new List<MapGrid>();
        for (int i = 0; i < CurRoadDesc.blocks.Count; i++)
        {
            this.CreateGroupGrid(roadGrids, CurRoadDesc.blocks[i], i, string.Empty);
        }

        // The final grid copies the direction of the last block grid, so the blocks must yield at
        // least one grid; with none, the index -1 throws.
        roadGrids.Add(new FinalMapGrid(roadGrids[roadGrids.Count - 1], GameDefine.FinalGridMinWidth, GameDefine.FinalGridMinWidth));

        mapInfo = new MapInfo(CurRoadDesc.sceneColor, roadGrids, 0, "zhongdian");
        // The offsets restart at zero for every build because SetEndGrid subtracts each piece's
        // advance from them in list order.
        this._posZ = 0.0f;
        this._posX = 0.0f;
        MapGrid lastGrid = this._originGrid;

        int roadCount = mapInfo.mapGrids.Count;
        for (int i = 0; i < roadCount; i++)
        {
            MapGrid roadGrid = mapInfo.mapGrids[i];
            // _startGroup was set to 0 above, so this skips only grids with a negative groupIndex,
            // and those lose their transform reference.
            if (roadGrid.groupIndex < this._startGroup)
            {
                roadGrid.roadTrans = null;
                continue;
            }
            
            lastGrid = ShowMapGrid(roadGrid, lastGrid, i == (roadCount - 1));
            if (roadGrid != null && roadGrid.groupInnerIndex == 0)
            {
                // One coin set per group, placed at the grid whose groupInnerIndex is 0 and drawn
                // in the level's style.
                SceneObjMgr.GetInstance().CreateCoin(roadGrid.groupId, roadGrid.position(), true, false, CurRoadDesc.style);
            }
        }

        PageMgr.ClosePage<UIGameMain>();
        SkyColor = mapInfo.skyColor;

        //大厅背景图初始化
        CreateBottomObj();
        ShowSceneBottom(true);
        ChangeBottomColor(CurRoadDesc.sceneColor);
    }

    public void DestroyMap(bool backtoMain = false)
    {
        WeatherMgr.GetInstance().ResetWeather();
        FogMgr.GetInstance().CloseFog();
        SceneObjMgr.GetInstance().Finish();
        // Weather, fog and scene objects are cleared before the map root is destroyed. The main
        // page returns only when backtoMain is set, and the ground object is hidden here, not
        // destroyed.
        DestoryMapRoot();
        if (backtoMain)
            PageMgr.ShowPage<UIGameMain>();

        ShowSceneBottom(false);
    }

    #region 基类函数
    public override void StartContinue()
    {

    }
    public override void Update()
    {

    }

    protected override void CreateRoad()
    {
       
    }

    protected override void DoCreateRoad()
    {
        // Chains each grid to the one before it, starting from the origin grid. Unlike the level
        // path, no group is skipped and no coins are placed.
        MapGrid lastGrid = this._originGrid;
        int roadCount = mapInfo.mapGrids.Count;
        for (int i = 0; i < roadCount; i++)
        {
            MapGrid roadGrid = mapInfo.mapGrids[i];
            lastGrid = ShowMapGrid(roadGrid, lastGrid);
        }
    }

    protected override void ShowSchedules() { }

    protected override void SetEndGrid(RoadItem road, MapGrid grid, MapGrid lastGrid, float gridGap)
    {
        if (isCreateView == false)
        {
            return;
        }
        MeshRenderer[] meshRenderers = road.GetComponentsInChildren<MeshRenderer>();
        // The position update runs once, for the first MeshRenderer found.
        foreach (MeshRenderer mesh in meshRenderers)
        {
            if (mesh != null)
            {
                // Example: the previous grid is Forward with length 30, width 10, gridGap 2, and
                // this grid has length 4. That gives addLength 32 and addWidth 3, so _posZ drops
                // by 32 and _posX by 3. For a sideways previous grid the two amounts swap axes and
                // the piece is turned 90 degrees about Y.
                float addLength = lastGrid.length + gridGap;
                float addWidth = (lastGrid.width - grid.length) / 2;
                this._posZ -= lastGrid.dir == E_MapGridDir.Forward ? addLength : addWidth;
                this._posX -= lastGrid.dir == E_MapGridDir.Forward ? addWidth : addLength;

                if (lastGrid.dir == E_MapGridDir.Forward)
                {
                    road.transform.eulerAngles = Vector3.zero;
                    road.transform.position = new Vector3(this._posX-20.0f, lastGrid.liftHeight,this._posZ);
                }
                else
                {
                    road.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
                    road.transform.position = new Vector3(this._posX, lastGrid.liftHeight, this._posZ);
                }
                break;
            }
        }
    }
    #endregion

    #region 工具函数

    private void CreateMapInfo(int groupId, int sceneTypeId = 1)
    {  
        List<MapGrid> roadGrids = new List<MapGrid>();
        CreateGroupGrid(roadGrids, groupId, 1, string.Empty);
        mapInfo = new MapInfo(sceneTypeId, roadGrids);
    }
       
    private void SetRateMeshPosition(MapGrid grid, RoadItem rateObject, float scheduleLength, float nearEndLength, float farEndLength)
    {
        // Only the first matching clamp applies. Example: near 10, far 30, schedule 11 is raised
        // to 12, giving length 12 - 10 + 1 = 3.
        if(farEndLength - scheduleLength <2 )
            scheduleLength = farEndLength-2 ;
        else if(scheduleLength - nearEndLength < 2)
            scheduleLength = nearEndLength + 2 ;
        float newPosX = 0.0f;
        float newPosZ = 0.0f;
        float length = scheduleLength - nearEndLength + 1;
        if (grid.dir == E_MapGridDir.Forward)
        {
            newPosX = grid.GetPosX() - grid.width / 2;
            newPosZ = grid.GetPosZ() - length;
            rateObject.transform.localEulerAngles = new Vector3(-90, 0, 0);
        }
        else
        {
            newPosX = grid.GetPosX() - length;
            newPosZ = grid.GetPosZ() - grid.width / 2;
            rateObject.transform.localEulerAngles = new Vector3(-90, 0, 90);
        }
        rateObject.transform.position = new Vector3(newPosX, 0, newPosZ);
    }


    /////////////////////////////
    //大厅专用
    /////////////////////////////
    private void CreateBottomObj()
    {
        // RoadList needs at least two entries, otherwise this returns before any ground object is
        // made or moved.
        if (RoadList == null || RoadList.Count < 2)
            return;

        // Keeps at most one ground object by destroying the previous one before loading its
        // replacement.
        if (m_SceneBottom != null)
            GameObject.Destroy(m_SceneBottom);

        m_SceneBottom = ResourceMgr.LoadRoad(cfg_SceneBottomName, false).gameObject;

        Vector3 vStart = Vector3.zero;
        Vector3 vEnd = RoadList[RoadList.Count - 1].roadTrans.position;
        float fMagnitude = (vEnd - vStart).magnitude;

        // The ground is centred halfway between the world origin and the last road piece, at the
        // fixed scene height.
        Vector3 vCenterPos = vStart + (vEnd - vStart).normalized * fMagnitude * 0.5f;
        vCenterPos.y = GameDefine.cfg_SceneY;

        // Example: a distance of 100 gives sqrt(5000), about 70.7, for X and Z. The whole scale is
        // then doubled, to about 141.4 on X and Z, and Y is doubled as well.
        float fMinScaleBase = Mathf.Sqrt(fMagnitude * fMagnitude / 2);
        m_SceneBottom.transform.position = vCenterPos;
        Vector3 scale = m_SceneBottom.transform.localScale;
        scale.x = scale.z = fMinScaleBase;
        m_SceneBottom.transform.localScale = scale * 2; // 保险起见
    }

    private void ShowSceneBottom(bool show)
    {
        if(m_SceneBottom != null)
        {
            m_SceneBottom.SetActive(show);
        }
    }

    private void ChangeBottomColor(int sceneColor)
    {
        if(m_SceneBottom == null)
        {
            return;
        }
         SceneColorDesc desc = TableMgr.GetInstance().GetSceneColorDesc(sceneColor);
        MeshRenderer meshRenderer = m_SceneBottom.GetComponentInChildren<MeshRenderer>();
        if(meshRenderer != null)
        {
            // Table ground colors are 0 to 255 and are scaled to 0 to 1, so 128 becomes about
            // 0.502. Alpha is written as 0.
            meshRenderer.material.SetColor("_Color", new Color(
                                                            desc.groundR / 255.0f,
                                                            desc.groundG / 255.0f,
                                                            desc.groundB / 255.0f,
                                                            0));
        }      
    }
    #endregion
}
