/*
 * Runs one race at a time by choosing between an endless mode object and a normal mode object, and
 * simulates the chosen mode each frame while playing. The Start methods set the mode flags.
 * DoStart then decides whether drift boost is allowed, starts the mode and records the start tick.
 * Stop ends the mode, resets weather and fog, pays income for the elapsed time and closes the
 * fight page. Map and reward queries go to the current mode's MapCreator or to the match or normal
 * tables, chosen by the AI flag. A Start method must run before Restart, Stop or any map query,
 * because the current mode is null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class RaceMgr : MonoBehaviour
{
    private RaceEndless endlessMode;
    private RaceNormal normalMode;
    private RaceBase curRaceMode = null;
    long m_StartPlayTime;
    void Awake()
    {
        // Single instance reachable through Inst; a later Awake replaces it.
        Inst = this;
        isEndless = false;
        gridBuffer = new GridMeshBuffer();
        endlessMode = new RaceEndless();
        normalMode = new RaceNormal();
        IsPlaying = false;
    }

    void Start()
    {
        gameObject.AddMissingComponent<CameraMgr>();
    }

    void Update()
    {
        // The null check lets the manager exist before any mode has been chosen.
        if (IsPlaying && curRaceMode != null)
        {
            curRaceMode.Simulate();
        }
    }

    public RaceBase CurRaceMode
    {
        get { return curRaceMode; }
    }

    public void StartNormal()
    {
        curRaceMode = normalMode;
        isEndless = false;
        isAIMode = false;
        DoStart();
        ThirdPartAppLogEventTool.SendStartPlay("普通模式", Global.gPlayerData.IMapLevel);
    }
    /// <summary>
    /// AI match reuses the normal mode object. Only isAIMode differs, and it switches the road
    /// table and the stored map level.
    /// </summary>
    public void StartAINormal()
    {
        curRaceMode = normalMode;
        isEndless = false;
        isAIMode = true;
        DoStart();
        ThirdPartAppLogEventTool.SendStartPlay("对战模式", Global.gPlayerData.IMatchMapLevel);
    }
    public void StartEndless()
    {
        curRaceMode = endlessMode;
        isEndless = true;
        isAIMode = false;
        DoStart();
        ThirdPartAppLogEventTool.SendStartPlay("无尽模式", 0);
    }



    /// <summary>
    /// Stop pays income and closes the fight page, then the mode restarts from the given group and
    /// the start tick is recorded again. The drift flag keeps its value from the last DoStart.
    /// </summary>
    public void Restart(int startGoupIndex)
    {
        Stop();
        curRaceMode.Restart(startGoupIndex);
        IsPlaying = true;
        m_StartPlayTime = System.DateTime.Now.Ticks;

    }
    public void StartContinue()
    {
        curRaceMode.StartContinue();
    }

    public void Stop()
    {
        curRaceMode.Stop();
        IsPlaying = false;
        WeatherMgr.GetInstance().ResetWeather();
        FogMgr.GetInstance().CloseFog();
        // Income is credited for the time from the tick recorded in DoStart or Restart until now.
        PowerUpMgr.FightTimeAddEarnings(m_StartPlayTime, System.DateTime.Now.Ticks);
        SceneObjMgr.GetInstance().Finish();
        PageMgr.ClosePage<UIFight>();
    }

    /// <summary>
    /// Starts the current mode without setting the mode flags, the drift check or the start tick.
    /// </summary>
    public void StartTest()
    {
        curRaceMode.Start();
        IsPlaying = true;

    }

    public bool CanReivive()
    {
        return curRaceMode.IsCheckCanReivive();
    }

    public RoadDesc GetRoadDesc(int id)
    {
        if (isAIMode)
        {
            return TableMgr.GetInstance().GetMatchRoadDesc(id);
        }
        else
        {
            return TableMgr.GetInstance().GetRoadDesc(id);
        }
    }
    /// <summary>
    /// The mode flags must be set before this call, because the drift check reads isEndless and
    /// isAIMode.
    /// </summary>
    void DoStart()
    {
        CheckCanUseDriftAddSpeed();
        curRaceMode.Start();
        IsPlaying = true;
        m_StartPlayTime = System.DateTime.Now.Ticks;
    }
    /// <summary>
    /// 检查是否可以使用漂移加速功能
    /// </summary>
    void CheckCanUseDriftAddSpeed()
    {
        isCanUseDriftAddSpeed = false;
        // The config is a comma-separated list of mode codes: 1 normal, 2 endless, 3 AI match. For
        // example, "1,3" in AI mode: code 1 fails and code 3 enables drift boost. Entries that do
        // not parse are skipped.
        string strModes = Excel_Conf.GetConfigStringValue(Excel_Conf.Open_DriftAddSpeed_Mode);
        if (!string.IsNullOrEmpty(strModes))
        {
            string[] listModes = strModes.Split(new char[] { ',' });
            if (listModes.Length > 0)
            {
                foreach (string word in listModes)
                {
                    int modeCode = 0;
                    if (int.TryParse(word, out modeCode))
                    {
                        switch (modeCode)
                        {
                            case 1:
                                if (!isEndless && !isAIMode)
                                {
                                    isCanUseDriftAddSpeed = true;
                                    return;
                                }
                                break;
                            case 2:
                                if (isEndless)
                                {
                                    isCanUseDriftAddSpeed = true;
                                    return;
                                }
                                break;
                            case 3:
                                if (isAIMode)
                                {
                                    isCanUseDriftAddSpeed = true;
                                    return;
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
    public static RaceMgr Inst
    {
        get;
        private set;
    }
    //无尽模式
    public bool isEndless
    {
        get;
        private set;
    }

    //AI模式
    public bool isAIMode
    {
        get;
        private set;
    }

    //是否可以使用漂移增加速度功能
    public bool isCanUseDriftAddSpeed
    {
        get;
        private set;
    }
    public GridMeshBuffer gridBuffer
    {
        get;
        private set;
    }

    #region 地图有关接口
    public Vector3 GetStartPos()
    {
        return curRaceMode.MapCreator.GetStartPos();
    }

    public Vector3 GetNextAutoPoint(int autoIndex)
    {
        return curRaceMode.MapCreator.GetNextAutoPoint(autoIndex);
    }

    public float GetStartLength()
    {
        return curRaceMode.MapCreator.GetStartLength();
    }

    /// <summary>
    /// Normal races and AI matches keep separate map levels.
    /// </summary>
    public void SetMapLevel(int mapLevel)
    {
        if (isAIMode)
        {
            Global.gPlayerData.IMatchMapLevel = mapLevel;
        }
        else
        {
            Global.gPlayerData.IMapLevel = mapLevel;
        }
    }

    public int GetMapLevel()
    {
        if (isAIMode)
        {
            return Global.gPlayerData.IMatchMapLevel;
        }
        return Global.gPlayerData.IMapLevel;
    }

    public int GetLevelDiamondsReward()
    {
        return GetRoadDesc(GetMapLevel()).diamonds;
    }
    public int GetLevelCarReward()
    {
        return GetRoadDesc(GetMapLevel()).carreward;
    }

    public long StartPlayTime
    {
        get
        {
            return m_StartPlayTime;
        }
    }

    public Vector3 GetContinuePos()
    {
        return curRaceMode.MapCreator.GetContinuePos();
    }
    public float DefaultFinishLength
    {
        get
        {
            return curRaceMode.MapCreator.DefaultFinishLength;
        }
    }
    #endregion

    /// <summary>
    /// 比赛进行中
    /// </summary>
    public bool IsPlaying
    {
        get;
        private set;
    }

    /// <summary>
    /// 地图总长度
    /// </summary>
    public float LevelTotalLength
    {
        get
        {
            return curRaceMode.MapCreator.AmountTotalLength;
        }
    }

    public List<MapGrid> RoadGrids
    {
        // Null until a mode has been chosen.
        get
        {
            if (curRaceMode != null)
            {
                return curRaceMode.RoadGrids;
            }
            return null;
        }
    }


}
