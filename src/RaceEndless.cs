/*
 * Endless race mode. Starting builds the map and then goes straight into a continue with a
 * countdown page. Each simulation step advances the map and slides the ground slab. One revive is
 * allowed per fresh start, once the run length reaches a configured value. The last slab color is
 * remembered for later starts.
 */
using UnityEngine;

public class RaceEndless : RaceBase {

    /// <summary>
    /// Revives left; reset to 1 only on a fresh start, so a restart keeps whatever remains.
    /// </summary>
    int m_nCurReiviveCount = 1;
    public RaceEndless(){

        mapCreator = new MapCreatorEndless();

    }
    public override void Start(){
        base.Start();
        
        StartContinue();
    }
    public override void Simulate(){
        base.Simulate();
        mapCreator.Update();
        MoveSceneBottom();
    }

    public override bool IsCheckCanReivive()
    {
		int reviveLength = Excel_Conf.GetConfigIntValue (Excel_Conf.cfg_EndlessStartReiviveLength);
        // With one revive left and the run past the threshold, the first call returns true and
        // later calls return false.
        if (CarMgr.GetInstance().GetCurRunLength() >= reviveLength && m_nCurReiviveCount > 0)
        {
            m_nCurReiviveCount--;
            return true;
        }
        return false;

    }
    void ResetReviveCount()
    {
        m_nCurReiviveCount = 1;
    }

    protected override void DoStart(bool isRestart=false)
    {
        base.DoStart(isRestart);
        CarMgr.GetInstance().PlayerCarMaxSpeed = mapCreator.maxSpeed;
        if (!isRestart)
        {
            ResetReviveCount();
        }
        // A red value below 0 marks that no colour is stored. The last colour set is applied
        // again on the next start.
        if (colorCache.r >= 0)
        {
            ChangeBottomColor(colorCache);
        }
    }
    Color colorCache = new Color(-1, -1, -1);
    public override void ChangeBottomColor(Color Color)
    {
        // Cached before the null check, so a color set while no slab exists is still kept.
        colorCache = Color;
        if (m_SceneBottom == null)
        {
            return;
        }
        MeshRenderer mr = m_SceneBottom.GetComponentInChildren<MeshRenderer>();
        if (mr != null)
        {
            mr.material.SetColor("_Color", Color);
        }
    }
}
