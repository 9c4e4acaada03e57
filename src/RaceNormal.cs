/*
 * Runs level-mode races. The constructor sets up the level map creator, the per-level speed table
 * and the revive rules read from config. Start either shows a guide page or continues directly.
 * DoStart sets the player's top speed for the level, and IsCheckCanReivive allows a revive only
 * once progress reaches the rate configured for the range containing the level.
 */
using Game;
using LuaFramework;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 关卡模式
/// </summary>
public class RaceNormal : RaceBase
{
    private readonly MapNormalSpeed m_MapNormalSpeed;
    /// <summary>
    /// 复活数据表
    /// </summary>
    private List<RaceNormalReiviveData> m_ReiviveData;
    public RaceNormal()
    {
        mapCreator = new MapCreatorNormal();
        m_MapNormalSpeed = new MapNormalSpeed();
        InitReiviveData();
    }

    /// <summary>
    /// In AI mode, the match guide is shown until the player data marks it as seen. Otherwise, when
    /// GuideMgr.Second is set, the fight guide is shown. The race continues from here only when no
    /// guide page opens.
    /// </summary>
    public override void Start()
    {
        base.Start();
        if (RaceMgr.Inst.isAIMode)
        {
            if (!Global.gPlayerData.IsShowGuideMatchFightPanel)
            {
                PageMgr.ShowPage<UIGuideMatchFight>();
            }
            else
            {
                StartContinue();
            }
        }
        else if (GuideMgr.Second != null)
        {
            PageMgr.ShowPage<UIGuideFight>();
        }
        else
        {
            StartContinue();
        }
    }

    protected override void DoStart(bool isRestart = false)
    {
        base.DoStart(isRestart);
        int mapLevel = RaceMgr.Inst.GetMapLevel();
        CarMgr.GetInstance().PlayerCarMaxSpeed = m_MapNormalSpeed.GetSpeed(mapLevel);
        ChangeBottomColor(Color.white);
    }
    public override bool IsCheckCanReivive()
    {
        // Ranges are checked in config order and the first range containing the level decides.
        // Overlapping ranges are never merged, and a level in no range cannot revive. The level is
        // the current mode's: the match level in an AI match.
        int mapLevel = RaceMgr.Inst.GetMapLevel();
        for (var i = 0; i < m_ReiviveData.Count; i++)
        {
            // Example: with "1,10,50;11,20,30", level 12 falls in the second range and may revive
            // once progress is at least 30.
            if (mapLevel >= m_ReiviveData[i].minMapLevel && mapLevel <= m_ReiviveData[i].maxMapLevel)
                return CarMgr.GetInstance().GetCurProgress() >= m_ReiviveData[i].rate;
        }

        return false;
    }
    /// <summary>
    /// 取得道路正常速度设定
    /// </summary>
    public MapNormalSpeed GetMapNormalSpeed
    {
        get { return m_MapNormalSpeed; }
    }

    /// <summary>
    /// Config entries are "min,max,rate", separated by ';'. Each entry needs at least three
    /// numbers.
    /// </summary>
    private void InitReiviveData()
    {
        //策划要求这样配置方便他们操作 
        m_ReiviveData = new List<RaceNormalReiviveData>();
        var canReviveGameModeCfg = Excel_Conf.GetConfigStringValue(Excel_Conf.can_revive_percentage);
        var datas = Util.Str2StringArray(canReviveGameModeCfg, ';');
        for (var i = 0; i < datas.Length; i++)
        {
            var values = Util.Str2IntArray(datas[i], ',');
            var data = new RaceNormalReiviveData();
            data.minMapLevel = values[0];
            data.maxMapLevel = values[1];
            data.rate = values[2];
            m_ReiviveData.Add(data);
        }
    }

    /// <summary>
    /// The bottom plane sits halfway between the world origin and the last grid, at the configured
    /// scene height. X and Z are both set to the distance divided by √2, then the whole scale, Y
    /// included, is doubled. Example: a distance of 100 gives 70.7, which becomes 141.4.
    /// </summary>
    protected override void CreateBottomObj()
    {
        if (RoadGrids == null || RoadGrids.Count < 2)
        {
            return;
        }

        m_SceneBottom = ResourceMgr.LoadRoad(cfg_SceneBottomName, true).gameObject;

        Vector3 startposition = Vector3.zero;
        Vector3 enposition = RoadGrids[RoadGrids.Count - 1].roadTrans.position;
        float mag = (enposition - startposition).magnitude;

        Vector3 position = startposition + (enposition - startposition).normalized * mag * 0.5f;
        position.y = GameDefine.cfg_SceneY;
        m_SceneBottom.transform.position = position;
        Vector3 scale = m_SceneBottom.transform.localScale;
        float scaleZ = Mathf.Sqrt(mag * mag / (2));

        scale.z = scaleZ;
        scale.x = scaleZ;
        m_SceneBottom.transform.localScale = scale * 2;
    }

    public override void ChangeBottomColor(Color Color)
    {
        if (m_SceneBottom == null)
        {
            return;
        }
        // The ground color comes from the scene color row of the current road description, with
        // alpha 0.
        int id = ((MapCreatorNormal)mapCreator).CurRoadDesc.sceneColor;

        SceneColorDesc desc = TableMgr.GetInstance().GetSceneColorDesc(id);

        MeshRenderer meshRenderer = m_SceneBottom.GetComponentInChildren<MeshRenderer>();
        if (meshRenderer != null)
        {
            meshRenderer.material.SetColor("_Color", new Color(desc.groundR / 255f, desc.groundG / 255f, desc.groundB / 255f, 0));
        }
    }

    public struct RaceNormalReiviveData
    {
        public int minMapLevel;
        public int maxMapLevel;
        public int rate;
    }
}
