/*
 * Keeps the pickups (SceneObjCoin) placed on the track. CreateCoin places the scene objects of a
 * grid group at the group's first grid, reusing a free object made from the same row. Objects
 * wait until Start (the countdown's end), or start at once when the road is built during the run
 * (startNow, but not on the rebuild after a revive, which a new countdown starts). Finish frees
 * them all.
 * What the player picks up in endless mode is kept in PlayerEarningCache until the end page pays
 * it and calls FlushPlayerCache; in the other modes it is paid at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneObjMgr
{
    public class EarningCache
    {
        public decimal Coin;
        public int Diamond;
        public int AdCoin;
    }

    public static EarningCache PlayerEarningCache = new EarningCache();

    private static SceneObjMgr g_Instance;

    private const string cfg_RootName = "SceneObjRoot";
    private const string cfg_EffectPrefix = "SceneObjEffect_";

    private GameObject m_Root;
    private List<SceneObjCoin> m_ObjList = new List<SceneObjCoin>();

    public static SceneObjMgr GetInstance()
    {
        if (g_Instance == null)
            g_Instance = new SceneObjMgr();
        return g_Instance;
    }

    /// <summary>
    /// style is the level's scene style; the pickups look the same in every style.
    /// </summary>
    public void CreateCoin(int groupId, Vector3 groupPos, bool startNow, bool isReviveRoad, int style)
    {
        GridGroupDesc group = Game.TableMgr.GetInstance().GetGridGroupDesc(groupId);
        if (group.SceneObjIDs == null)
            return;
        if (m_Root == null)
            m_Root = new GameObject(cfg_RootName);
        m_ObjList.RemoveAll(p => p == null);

        foreach (int id in group.SceneObjIDs)
        {
            SceneObjDesc desc = Game.TableMgr.GetInstance().GetSceneObjDesc(id);
            if (desc.ID <= 0)
                continue;
            SceneObjCoin obj = m_ObjList.Find(p => p.IsFree && p.Desc.ID == desc.ID);
            if (obj != null)
            {
                obj.Init(desc, groupPos);
            }
            else
            {
                obj = SceneObjCoin.Create(desc, m_Root.transform, groupPos);
                if (obj == null)
                    continue;
                m_ObjList.Add(obj);
            }
            if (startNow && !isReviveRoad)
                obj.StartWorking();
        }
    }

    public void Start()
    {
        m_ObjList.RemoveAll(p => p == null);
        foreach (SceneObjCoin obj in m_ObjList)
            obj.StartWorking();
    }

    public void Finish()
    {
        m_ObjList.RemoveAll(p => p == null);
        foreach (SceneObjCoin obj in m_ObjList)
            obj.SetState(SceneObjState.Invail);
    }

    /// <summary>
    /// Plays the pickup effect of a scene object type at pos for time seconds.
    /// </summary>
    public void CreateEffect(int type, Vector3 pos, float time)
    {
        Game.PlayEffect.PlayGameEffect(cfg_EffectPrefix + type, pos, Vector3.zero, null, time);
    }

    public static void AddCoin(decimal coin)
    {
        if (IsEndlessRun)
            PlayerEarningCache.Coin += coin;
        else
            Global.gPlayerData.ChangeMoney(coin);
    }

    public static void AddDiamond(int diamond)
    {
        if (IsEndlessRun)
            PlayerEarningCache.Diamond += diamond;
        else
            Global.gPlayerData.ChangeDiamond(diamond);
    }

    public static void AddADCoin(int adCoin)
    {
        if (IsEndlessRun)
            PlayerEarningCache.AdCoin += adCoin;
        else
            Global.gPlayerData.ChangeAdCoin(adCoin);
    }

    public static void FlushPlayerCache()
    {
        PlayerEarningCache = new EarningCache();
    }

    static bool IsEndlessRun
    {
        get { return RaceMgr.Inst != null && RaceMgr.Inst.isEndless; }
    }
}
