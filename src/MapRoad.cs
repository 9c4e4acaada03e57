/*
 * Builds the current map level as a chain of road pieces taken from the road table. It colours the
 * camera background and fog from the level's scene colour and keeps the final piece for the finish
 * effect. The first piece is placed under a lazily created root object, and that root is destroyed
 * before each rebuild. Map length and rewards are derived from that root and from table values, so
 * they expect CreateMap to have run first.
 */
using UnityEngine;
using DG.Tweening;
using Game;

public class MapRoad
{

    private static MapRoad g_Instance = null;

    /// <summary>
    /// 获取配置single实例
    /// </summary>
    public static MapRoad GetInstance()
    {
        if (g_Instance == null) { g_Instance = new MapRoad(); }
        return g_Instance;
    }


    private GameObject m_MapRoot;
    private RoadItem finishItem;
    /// <summary>
    /// Created on first access at the world origin; once DestoryMapRoad clears the field, the next
    /// access makes a new empty root.
    /// </summary>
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
    public void CreateMap()
    {
        DestoryMapRoad();
        int level = Global.gPlayerData.iMapLevel;
        RoadDesc road_Dec = Game.TableMgr.GetInstance().GetRoadDesc(level);

        SceneColorDesc sceneColorDesc = Game.TableMgr.GetInstance().GetSceneColorDesc(road_Dec.sceneColor);

        // Table channels run 0 to 255 and Unity colours run 0 to 1, so 255 becomes 1f and 51
        // becomes 0.2f.
        var gameOverColor = new Color(sceneColorDesc.R / 255f, sceneColorDesc.G / 255f, sceneColorDesc.B / 255f);

        CameraMgr.g_Init.MainCamera.backgroundColor = gameOverColor;
        CameraMgr.g_Init.MainCameraFog.ChangeColor(gameOverColor);
        RoadItem road = null;
        for (int i = 0; i < road_Dec.blocks.Count; i++)
        {
            // Entries of zero or less are skipped; finishItem is only assigned when the last entry
            // is positive.
            if(road_Dec.blocks[i] > 0)
            {
                RoadModelDesc roadModel = Game.TableMgr.GetInstance().GetRoadModelDesc(road_Dec.blocks[i]);
                // The first usable block becomes the start piece at the origin under the root.
                // Each later block is attached to the previous piece through Insert with its model
                // type, and then becomes the piece the next one attaches to.
                if (road == null)
                {
                    road = ResourceMgr.LoadRoad(roadModel.name);
                    road.transform.position = Vector3.zero;
                    road.SetStart();
					road.transform.SetParent (MapRoot.transform);
                }
                else
                {
                    RoadItem newRoad = ResourceMgr.LoadRoad(roadModel.name);
                    road.Insert(newRoad, roadModel.type);
                    road = newRoad;
                }
                road.SetTexture(sceneColorDesc.texture);

                if (i == road_Dec.blocks.Count - 1)
                {
                    finishItem = road.SetFinish();
                }
            }
            
           
        }
    }
    public void PlayFinishEffect()
    {

        if (finishItem != null)
        {

            Game.PlayEffect.PlayGameEffect("TX_ZhongDian_1", new Vector3(0, 0, 10), Vector3.forward, finishItem.gameObject, 2f);
        }
    }

    public int GetCurMapLength()
    {
        MeshCollider[] mcs = this.MapRoot.GetComponentsInChildren<MeshCollider>();
        int total = 0;

        for(int i = 0; i < mcs.Length; i++)
        {
            // Every collider counts a fixed 12 units whatever its real size, so five colliders
            // give 60.
            total += 12;
        }

        return total;
    }

    public decimal GetCurMapSucceedReward()
    {
        int curMapLevel = Global.gPlayerData.iMapLevel;
        RoadDesc road_dec = Game.TableMgr.GetInstance().GetRoadDesc(curMapLevel);

        decimal sigleEarining = PowerUpMgr.getEarnings(UIGameMain.Instance.m_MergeCarMgr._curArrItem);
        // Earnings of the current car arrangement times 3 times the table reward; earnings 100 and
        // reward 2 give 600.
        decimal total = sigleEarining * 3 * (decimal)road_dec.reward;
        return total;
    }

    public decimal GetCurMapFailReward()
    {
        decimal succeedreward = GetCurMapSucceedReward();
        float carRunLength = CarMgr.GetInstance().GetCarRunLength();
        float curMapLength = GetCurMapLength();
        // Share of the map driven, scaled by 0.8: running 30 of 60 units gives 0.4, so 40 percent
        // of the success reward. It expects at least one collider under the root so that the
        // divisor is nonzero.
        float rate = carRunLength / curMapLength * 0.8f;

        return succeedreward * (decimal)rate;
    }

    public void DestoryMapRoad()
    {
        if(m_MapRoot != null)
        {
            // Unity destroys the object at the end of the frame, so the field is cleared right
            // away and MapRoot builds a fresh root on its next access.
            UnityEngine.GameObject.Destroy(m_MapRoot);
            m_MapRoot = null;
        }
    }

}
