/*
 * Drives a computer-controlled car by putting an AI state machine on top of CarControl's car
 * states. When the car hits a non-car object, the handler finds that object's tile in RaceMgr's
 * ordered RoadGrids list. If the next tile or the one after turns, the car enters CalcDrift, and
 * each Update tests a circle-based prediction against the turn tile until it calls OnDown or OnUp
 * and goes back to Normal. The collision handler, the per-frame simulation and the drift overrides
 * share the road tiles, the last drift start and the swing timers. Falling to y -10 or below sets
 * Die, which sends the AI to Invail and deactivates the car.
 */
using UnityEngine;

public class CarAIControl : CarControl {
    private const float cfg_fNearCloseDis = 1.0f;
    private const float cfg_fFarCloseDis = 1.5f;


    /// <summary>
    /// When set, Update returns before base.Update, so neither the car nor its AI advances;
    /// entering Invail clears it.
    /// </summary>
    bool m_bPause;

    /// <summary>
    /// The tile the car last hit and the tile it must turn onto; both are null unless a turn was
    /// found, and every exit from CalcDrift clears them.
    /// </summary>
    MapGrid m_CurRoad;
    MapGrid m_NextRoad;
    CarAIState m_eAIState;

    /// <summary>
    /// True when the hit tile, the next tile and the one after make two turns in a row, e.g.
    /// Forward, Right, Forward.
    /// </summary>
    bool isDriftAlong;
    float m_AiAddSpeed;
    GameObject m_TestObj;

    public float AiAddSpeed {
        get { return m_AiAddSpeed; }
        set { m_AiAddSpeed = value; }
    }

    public override bool isAI {
        get { return true; }
    }

    public bool isInvailAI {
        get { return m_eAIState == CarAIState.Invail; }
    }

    public override void StartPlay() {
        // A collision before play starts may already have set CalcDrift; that state is kept rather
        // than reset to Normal. The AI state leaves Wait first, or the Move below would be dropped.
        if (m_eAIState != CarAIState.CalcDrift) {
            SetAIState(CarAIState.Normal);
        }

        base.StartPlay();
    }

    /// <summary>
    /// Setting the current state again does nothing, so each Enter handler runs only on a real
    /// change. The field is assigned before the handler runs, so the handler already sees the new
    /// state.
    /// </summary>
    public void SetAIState(CarAIState eState) {
        if (m_eAIState == eState) {
            return;
        }

        m_eAIState = eState;
        switch (m_eAIState) {
            case CarAIState.Invail:
                EnterInvailAIState();
                break;
            case CarAIState.Wait:
                EnterWaitState();
                break;
            case CarAIState.Normal:
                EnterNormalAIState();
                break;
            case CarAIState.CalcDrift:
                EnterCalcDriftAIState();
                break;
            case CarAIState.SwingsState:
                EnterSwingState();
                break;
        }
    }

    public void Pause() {
        m_bPause = true;
    }

    public void Resume() {
        m_bPause = false;
    }

    public override void SetState(CarState eState) {
        // While waiting, any car state change except Invalid is ignored, so a car on the grid
        // cannot start moving or drifting.
        if (m_eAIState == CarAIState.Wait && eState != CarState.Invalid) {
            return;
        }

        base.SetState(eState);
    }

    protected override void Update() {
        if (m_bPause) {
            return;
        }

        // The AI step runs after base.Update in the same frame.
        base.Update();

        float fDeltaTime = Time.deltaTime;

        switch (m_eAIState) {
            case CarAIState.Normal:
                SimulateNormalAIState(fDeltaTime);
                break;
            case CarAIState.CalcDrift:
                SimulateCalcDriftAIState(fDeltaTime);
                break;
            case CarAIState.SwingsState:
                SimulateSwingState(fDeltaTime);
                break;
        }

        // Falling to y -10 or lower counts as leaving the track and sets Die, unless the car is
        // already dead.
        if (!isDie) {
            if (m_Trans.position.y <= -10) {
                SetState(CarState.Die);
            }
        }

    }

    protected override void OnCollisionEnter(Collision collision) {
        base.OnCollisionEnter(collision);

        // Only hits on objects without a CarControl can start a drift check; contact between two
        // cars does nothing more here.
        var car = collision.gameObject.GetComponent<CarControl>();
        if (car != null) {
            // 两个车互相碰撞
        } else {
            // 和其他物件碰撞
            // 检测是否在弯道上
            CheckToEnterCalcDriftState(collision.gameObject);
        }
    }

    /// <summary>
    /// Replaces the base die handling without calling it: the AI goes to Invail, which hides the
    /// car and clears its data.
    /// </summary>
    protected override void EnterDieState() {
        SetAIState(CarAIState.Invail);
    }

    protected override void EnterDriftLeftState() {
        base.EnterDriftLeftState();

        // Records where the drift began and the direction it began in, so CheckCanDriftToFwd can
        // rebuild the drift circle on later frames.
        vLastDriftStartPoint = m_Trans.position;
        vLastDriftStartMoveDir = m_CurMoveDir;
    }

    protected override void EnterDriftRightState() {
        base.EnterDriftRightState();

        vLastDriftStartPoint = m_Trans.position;
        vLastDriftStartMoveDir = m_CurMoveDir;
    }

    #region 状态进入

    /// <summary>
    /// Clearing the pause flag means a car that is reactivated later starts unpaused. The object is
    /// then deactivated and both the car data and the waypoint data are cleared.
    /// </summary>
    protected virtual void EnterInvailAIState() {
        m_bPause = false;
        gameObject.SetActive(false);

        Clear();

        ClearWayPointData();
    }

    /// <summary>
    /// Normal, like Wait, reactivates a car that Invail had hidden.
    /// </summary>
    protected virtual void EnterNormalAIState() {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        ResetSwingCheckTime();
    }

    protected virtual void EnterCalcDriftAIState() {

    }

    protected virtual void EnterWaitState() {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

    }

    protected virtual void EnterSwingState() {
        ResetSwingTime();
    }

    #endregion

    #region 状态Update

    protected virtual void SimulateNormalAIState(float fDeltaTime) {

    }

    /// <summary>
    /// Goes back to Normal at once when the car is airborne, when it has no tiles, or when the pair
    /// is neither Forward-to-Right nor Right-to-Forward. Otherwise it waits until
    /// CheckCanDriftToFwd returns true, then calls OnDown for Forward-to-Right or OnUp for
    /// Right-to-Forward and returns to Normal.
    /// </summary>
    protected virtual void SimulateCalcDriftAIState(float fDeltaTime) {
        if (isFly) {
            ClearWayPointData();
            SetAIState(CarAIState.Normal);
            return;
        }

        if (m_CurRoad == null || m_NextRoad == null) {
            ClearWayPointData();
            SetAIState(CarAIState.Normal);
            return;
        }

        if (m_CurRoad.dir == E_MapGridDir.Forward && m_NextRoad.dir == E_MapGridDir.Right) {
            if (CheckCanDriftToFwd(true)) {
                ClearWayPointData();
                OnDown();
                SetAIState(CarAIState.Normal);
            }
        } else if (m_CurRoad.dir == E_MapGridDir.Right && m_NextRoad.dir == E_MapGridDir.Forward) {
            if (CheckCanDriftToFwd(false)) {
                ClearWayPointData();
                OnUp();
                SetAIState(CarAIState.Normal);
            }
        } else {
            ClearWayPointData();
            SetAIState(CarAIState.Normal);
        }
    }

    /// <summary>
    /// While m_fSwingDeltaTime is positive it only counts down; once it reaches zero it is reset to
    /// 0.4 s and one swing input is issued, so at 60 fps a swing fires about every 24 frames.
    /// </summary>
    protected virtual void SimulateSwingState(float fDeltaTime) {
        if (m_fSwingDeltaTime > 0.0f) {
            m_fSwingDeltaTime -= fDeltaTime;
            return;
        }

        ResetSwingTime();
        DoSwing();
    }

    #endregion

    protected override void InitParams() {
        base.InitParams();

        // In AI mode the current road description supplies the buff speed-up and slow-down
        // percentages; the cast needs the map creator to be a MapCreatorNormal.
        if (RaceMgr.Inst.isAIMode) {
            var _desc = ((MapCreatorNormal)RaceMgr.Inst.CurRaceMode.MapCreator).CurRoadDesc;
            m_BuffSpeedAddParam = _desc.speedAddPercent;
            m_BUffSpeedSubParam = _desc.speedSubPercent;
        }
    }

    #region 漂移判断逻辑用到的数值
    /// <summary>
    /// Countdowns in seconds: the swing delay, which resets to 0.4, and the swing check period,
    /// which resets to 1.0.
    /// </summary>
    float m_fSwingDeltaTime = 0.2f;
    float m_fSwingCheckTime = 1.0f;

    /// <summary>
    /// The start point and move direction of the last drift, written by the drift-enter overrides.
    /// </summary>
    Vector3 vLastDriftStartPoint = Vector3.zero;
    Vector3 vLastDriftStartMoveDir = Vector3.forward;
    #endregion

    #region 漂移判断逻辑

    private void ResetSwingTime() {
        m_fSwingDeltaTime = 0.4f;
    }

    private void ResetSwingCheckTime() {
        m_fSwingCheckTime = 1.0f;
    }

    /// <summary>
    /// While drifting, the input keeps the current drift side: DriftRight calls OnDown and any
    /// other drift calls OnUp. Otherwise a car heading mostly toward -z (z &lt;= -0.9) calls OnDown
    /// and any other heading calls OnUp.
    /// </summary>
    private void DoSwing() {
        if (isDrifting) {
            //漂移过程不改变方向
            if (m_eState == CarState.DriftRight) {
                OnDown();
            } else {
                OnUp();
            }
        } else if (m_CurMoveDir.z <= -0.9f) {//正常移动
            OnDown();
        } else {
            OnUp();
        }
    }

    /// <summary>
    /// Finds the hit object's index in RoadGrids by transform; the last tile or an object not in
    /// the list changes nothing. If the next tile's direction differs, that tile is the turn; if
    /// only the tile after it differs, the turn target skips ahead to it. With no turn within two
    /// tiles, the waypoints are cleared. E.g. directions Forward, Forward, Right starting at index
    /// i make m_NextRoad the tile at i+2.
    /// </summary>
    private void CheckToEnterCalcDriftState(GameObject CurHitObj) {
        if (RaceMgr.Inst != null) {
            var _List = RaceMgr.Inst.RoadGrids;
            if (_List != null && _List.Count > 0) {
                int _CurIndex = _List.FindIndex(p => p.roadTrans == CurHitObj.transform);
                if (_CurIndex >= 0 && _CurIndex < _List.Count - 1) {
                    // 当前吃到的块
                    m_CurRoad = _List[_CurIndex];
                    // 下一块
                    m_NextRoad = _List[_CurIndex + 1];

                    MapGrid _NextNextRoad = null;
                    // 后面一块
                    if (_CurIndex + 2 < _List.Count) {
                        _NextNextRoad = _List[_CurIndex + 2];
                    }

                    isDriftAlong = _NextNextRoad != null && m_CurRoad.dir != m_NextRoad.dir && m_NextRoad.dir != _NextNextRoad.dir;


                    if (m_CurRoad.dir != m_NextRoad.dir) {
                        //漂移
                        SetAIState(CarAIState.CalcDrift);
                    } else if (_NextNextRoad != null) {
                        //判断下一下是否转弯
                        if (_NextNextRoad.dir != m_CurRoad.dir) {
                            //中间夹着一个弯道
                            m_NextRoad = _NextNextRoad;
                            SetAIState(CarAIState.CalcDrift);
                        } else {
                            ClearWayPointData();
                        }
                    } else {
                        ClearWayPointData();
                    }
                }
            }
        } 
    }

    private void ClearWayPointData() {
        m_CurRoad = null;
        m_NextRoad = null;
    }


    /// <summary>
    /// Returns true once per period: it counts m_fSwingCheckTime down, and when it reaches zero or
    /// below it resets the count to 1 s and reports true.
    /// </summary>
    private bool CheckToEnterSwingState(float fDeltaTime) {
        if (m_fSwingCheckTime > 0.0f) {
            m_fSwingCheckTime -= fDeltaTime;
            return false;
        }

        ResetSwingCheckTime();
        return true;
    }

    /// <summary>
    /// Decides whether to start the turn now. The radius is speed times DriftControl, and
    /// vNextTargetPos estimates where the car ends up. It returns true early when the turn tile's z
    /// (right drift) or x (forward drift) is not below the car's, or when the estimate lies a full
    /// road width below the tile. Failing both, it returns true when the estimate falls short of
    /// the tile by more than a random 20-80 % of the road width.
    /// </summary>
    private bool CheckCanDriftToFwd(bool DriftRight) {
        float _R = CurMoveSpeed * DriftControl;
        var vCurPos = m_Trans.position;
        var vNextPos = m_NextRoad.position();

        Vector3 vCurDir = m_CurMoveDir;

        Vector3 VSideDirection;
        Vector3 VCircleCenter;
        Vector3 VCircleCenterLast;
        float _RoadWidth = m_NextRoad.width;
        if (DriftRight) {
            VSideDirection = Vector3.left;
            VCircleCenter = vCurPos + GetVerticalDir(m_CurMoveDir) * _R;
            VCircleCenterLast = vLastDriftStartPoint - GetVerticalDir(vLastDriftStartMoveDir) * _R;
        } else {
            VSideDirection = Vector3.back;
            VCircleCenter = vCurPos - GetVerticalDir(m_CurMoveDir) * _R;
            VCircleCenterLast = vLastDriftStartPoint + GetVerticalDir(vLastDriftStartMoveDir) * _R;
        }

        Vector3 vNextTargetPos;
        if (isDrifting) {
            vNextTargetPos = CalcTargetPos(DriftRight, VCircleCenterLast, VCircleCenter, vLastDriftStartPoint, vCurPos);
        } else {
            // Straight-line estimate: at R = 5 heading (0,0,1) on a right drift, the target is pos
            // + (0,0,5) + (-5,0,0).
            vNextTargetPos = vCurPos + vCurDir * _R + VSideDirection * _R;
        }
        //这种情况其实不可能实现转得过去
        if (DriftRight) {
            if (vNextPos.z >= vCurPos.z) return true;
            if (vNextTargetPos.z <= vNextPos.z - _RoadWidth) return true;
        } else {
            if (vNextPos.x >= vCurPos.x) return true;
            if (vNextTargetPos.x <= vNextPos.x - _RoadWidth) return true;
        }

        float _ExtraDis = 0.0f;
        // The random margin moves the turn point from call to call: a width of 4 gives a margin
        // between 0.8 and 3.2.
        _ExtraDis = Random.Range(m_NextRoad.width * 0.2f, m_NextRoad.width * 0.8f);

        if (DriftRight) {
            if (vNextPos.z - _ExtraDis > vNextTargetPos.z) return true;
        } else {
            if (vNextPos.x - _ExtraDis > vNextTargetPos.x) return true;
        }

        return false;
    }

    /// <summary>
    /// Angle in radians, 0 to π, between the two radius vectors after both are flattened to the xz
    /// plane; the y writes change only the local parameter copies.
    /// </summary>
    private float CalcDriftRadian(Vector3 vCirCle, Vector3 vStart, Vector3 vCur) {
        vCirCle.y = vStart.y = vCur.y = 0.0f;
        return Mathf.Acos(Vector3.Dot((vStart - vCirCle).normalized, (vCur - vCirCle).normalized));
    }

    /// <summary>
    /// Places a point at the last drift's radius around the current circle center, at the angle the
    /// car has swept so far. For a right drift x = cx + r·cos a and z = cz - r·sin a, so a = 0 puts
    /// the point r along +x from the center.
    /// </summary>
    private Vector3 CalcTargetPos(bool driftRight, Vector3 vCirCleLast, Vector3 vCirCleCur, Vector3 vLastStart, Vector3 vCur) {
        float _Radian = CalcDriftRadian(vCirCleLast, vLastStart, vCur);
        Vector3 vRet = Vector3.zero;

        float _DisFromLastStart = Vector3.Distance(vCirCleLast, vLastStart);

        if (driftRight) {
            vRet.x = vCirCleCur.x + _DisFromLastStart * Mathf.Cos(_Radian);
            vRet.z = vCirCleCur.z - _DisFromLastStart * Mathf.Sin(_Radian);
        } else {
            vRet.x = vCirCleCur.x - _DisFromLastStart * Mathf.Sin(_Radian);
            vRet.z = vCirCleCur.z + _DisFromLastStart * Mathf.Cos(_Radian);
        }

        return vRet;
    }

    /// <summary>
    /// Returns a unit vector at right angles to _dir in the xz plane. When z is 0 it returns -z, and
    /// when x is 0 it returns +x. For example, _dir (1,0,1) gives (-1,0,1) normalised.
    /// </summary>
    private Vector3 GetVerticalDir(Vector3 _dir) {
        if (_dir.z == 0.0f) {
            return new Vector3(0.0f, 0.0f, -1.0f);
        } else if (_dir.x == 0.0f) {
            return new Vector3(1.0f, 0.0f, 0.0f);
        } else {
            return new Vector3(-_dir.z / (_dir.x), 0.0f, 1.0f).normalized;
        }
    }

    GameObject GetTestObj() {
        if (m_TestObj == null) {
            m_TestObj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/Road/jinbi"));
        }

        return m_TestObj;
    }


    #endregion
}
