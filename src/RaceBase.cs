/*
 * Base class for a race mode. It holds a map creator set by the subclass and runs start, restart,
 * continue and stop around it. DoStart creates or resets the cars, switches the camera to its
 * running state and caches the player car. Only in debug mode does it also create and show a large
 * ground slab under the player. The slab's transform and collider are kept in fields so subclasses
 * can slide it along with the car and turn its collider on when the car drops low. Stop hides the
 * slab and destroys it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class RaceBase {
    /// <summary>
    /// Null here; each subclass assigns it in its constructor, because Start, Stop and
    /// StartContinue use it without a check.
    /// </summary>
    protected MapCreatorBase mapCreator;


    protected RaceBase() { }

    public virtual void Start() {
        mapCreator.StartNew();
        DoStart();
    }

    public virtual void Restart(int startGoupIndex)
    {
        MapCreator.StartRenew(startGoupIndex);
		DoStart(true);
	}

    public virtual void Stop() {
        mapCreator.Stop();

        ShowSceneBottom(false);
		DeleteBottom ();

    }

    public virtual void Simulate() {
        
    }

	public MapCreatorBase MapCreator{
		get {return mapCreator;}
	}

    public virtual void StartContinue()
    {
        mapCreator.StartContinue();
        PageMgr.ShowPage<UICountDown>();
    }

    public List<MapGrid> RoadGrids
    {
        get
        {
            if (mapCreator != null)
            { 
                return mapCreator.RoadList;
            }
            // Null when no map creator is set.
            return null;
        }
    }

    public virtual bool IsCheckCanReivive(){
        return false;
    }

    protected virtual void DoStart(bool isRestart = false)
    {
        // Test mode creates one AI car instead of the normal cars; both paths then reset all cars
        // with the same restart flag.
        if (GameInit.g_Init.isTest)
        {
            CarMgr.GetInstance().TestCreateAI(1);
        }
        else
        {
            CarMgr.GetInstance().CreateCar(isRestart);
        }

        CarMgr.GetInstance().ResetAllCar(isRestart);

		CameraMgr.Inst.ChangeRunState();
		
		// These cached references are used by CreateBottomObj, MoveSceneBottom and
		// CheckEnableBottomCollider.
		m_CarControl = CarMgr.GetInstance().PlayerCar;
		m_CarTrans = m_CarControl.transform;

        if (LoadingMgr.Inst.isDebug)
        {
            CreateBottomObj();
            ShowSceneBottom(true);
        }
        // m_BottomTrans stays null when no slab was created, and that keeps MoveSceneBottom idle.
        if (m_SceneBottom != null)
        {
            m_BottomTrans = m_SceneBottom.transform;
        }
      
    }


    protected const string cfg_SceneBottomName = "SceneBottom";
    protected GameObject m_SceneBottom;
    protected CarControl m_CarControl;
    protected Transform m_CarTrans;
    protected Transform m_BottomTrans;

    protected BoxCollider m_BottomCollider;
  
    protected virtual void CreateBottomObj()
    {
        // At least two road grids are needed; otherwise no slab is made and every later slab step
        // skips on null.
        if (RoadGrids == null
            || RoadGrids.Count < 2)
        {
            return;
        }
        m_SceneBottom = ResourceMgr.LoadRoad(cfg_SceneBottomName, true).gameObject;
		m_BottomCollider = m_SceneBottom.GetComponent<BoxCollider> ();
        // Example: with the car at (100, 5, 50), the slab goes to (60, 5 + cfg_SceneY, 19), and
        // its scale makes it 120 by 120 units.
        m_SceneBottom.transform.position = m_CarControl.transform.position - vBottomOffset 
            + Vector3.up * GameDefine.cfg_SceneY;
        m_SceneBottom.transform.localScale = vBottomScale;
    }
	virtual protected void ShowSceneBottom(bool show)
	{
		if (m_SceneBottom != null) 
		{
			m_SceneBottom.SetActive (show);
		}
	}
    protected virtual void DeleteBottom()
    {
        if (m_SceneBottom != null)
        {
            GameObject.Destroy(m_SceneBottom);
            m_SceneBottom = null;
        }
    }
    private Vector3 vBottomOffset = new Vector3(40,0,31);
    private Vector3 vBottomScale = new Vector3(120, 0.1f, 120);

    protected Vector3 vMoveDelta = Vector3.zero;
	protected virtual void MoveSceneBottom()
	{

		if (RaceMgr.Inst.IsPlaying && m_BottomTrans != null)
		{
			// Vector3 is a value type, so zeroing y below changes only this copy and not the car's
			// own delta.
			vMoveDelta = m_CarControl.vDeltaMoveDis ;
			// 因为m_SceneBottom在高度上 只做平移
			vMoveDelta.y = 0;
			m_BottomTrans.Translate (vMoveDelta);
		}
	}

    public virtual void ChangeBottomColor(Color Color)
    { }

    protected float fBottomColliderShowDis = -2f;
    protected virtual void CheckEnableBottomCollider()
    {
		if (m_BottomCollider != null)
		{
            // The collider is on only while the car's y is at or below -2, so y = -2.5 enables it
            // and y = 0 disables it; it is written only when the state changes.
            var show = (m_CarTrans.position.y <= fBottomColliderShowDis);
            if (m_BottomCollider.enabled != show)
            {
                m_BottomCollider.enabled = show;
            }
		}
    }
}
