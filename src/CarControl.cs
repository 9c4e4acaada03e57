/*
 * Drives one race car as a state machine over CarState, moving it along a horizontal heading that
 * turns between the world back (-z) and left (-x) axes. SetState filters transitions and runs the
 * matching Enter method through ExecuteState. Update calls Simulate each frame, which runs the
 * state's step, the buff and race-time updates, then movement, rotation clamping, the fall check
 * and tail-gas display, in that order. Physics callbacks feed the machine: losing every contact
 * switches to Fly, a contact after flight starts a drift whose side follows the input held through
 * OnDown/OnUp, and particular layers switch to Finish or WaitDie. Init must run before StartPlay,
 * since it sets the descriptor, rigidbody, effects, wheels and buff that later calls use;
 * finishing and dying end through ad-score callbacks that call FinishRace to make the car Invalid,
 * stop the race and open result pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class CarControl : MonoBehaviour
{
    #region Flag Fields
    public float SpeedAddTime = 0.6666667f;
    public float SpeedAfterDriftPercent = 0.2f;
    public float DriftTime = 1.5f;
    /// <summary>
    /// Cruise speed: the baseline that coin and drift boosts ramp from, the value Finish settles
    /// to, the reference for slowing in SubMoveSpeed, and the threshold above which tail gas shows.
    /// </summary>
    public float MoveSpeed;
    /// <summary>
    /// Drift boost timings in seconds, read from config and multiplied by 0.001 in InitParams;
    /// before_time is the drift time needed before the boost, while start_time and keep_time are
    /// passed to the ping-pong speed buff.
    /// </summary>
    public float drift_addSpeed_before_time;
    public float drift_addSpeed_keep_time;
    public float drift_addSpeed_start_time;
    /// <summary>
    /// Defaults for SubMoveSpeed: speed falls toward MoveSpeed * FlySubSpeedScale over
    /// FlySubSpeedTime seconds unless the caller forces a scale or time; both are overwritten from
    /// the descriptor in InitParams.
    /// </summary>
    public float FlySubSpeedTime = 1.5f;
    public float FlySubSpeedScale = 1.0f;

    /// <summary>
    /// Drift radius per unit of speed; SimulateDriftState turns the heading by deltaTime /
    /// DriftControl radians each frame, so the turn rate does not depend on speed.
    /// </summary>
    public float DriftControl;

    /// <summary>
    /// Settings for StartTurnFwd: yaw tween duration, the value passed with the linear ease, and
    /// the roll in degrees applied while drifting (0 or less keeps the current roll).
    /// </summary>
    public float TurnFwdDuration;
    public float TurnFwdAngleRate;
    public float TurnTiltAngle;

    /// <summary>
    /// Current and previous state; the car stays Invalid until StartPlay moves it into Move.
    /// </summary>
    protected CarState m_eState = CarState.Invalid;
    protected CarState m_eLastState = CarState.Invalid;
    // Buff的速度加成
    protected float m_BuffSpeedAddParam = 1.0f;
    /// <summary>
    /// Multiplier for negative coin speed changes in OnTriggerEnter; positive coin changes and the
    /// drift boost use the add multiplier above.
    /// </summary>
    protected float m_BUffSpeedSubParam = 1.0f;

    /// <summary>
    /// Road layer mask shared by every car; set in InitParams and used by the downward raycast in
    /// JudgeDie.
    /// </summary>
    protected static int RoadMask = 0;

    protected CarDesc m_Desc;

    protected Rigidbody m_RigidBody;
    protected Transform m_Trans;

    /// <summary>
    /// World-space heading used for movement; Move copies it from the transform, drifts rotate it
    /// about Y, and the buff may change it through a ref.
    /// </summary>
    protected Vector3 m_CurMoveDir = Vector3.forward;

    // 鼠标按下状态
    protected bool m_IsMouseDown = false;

    protected CarBuff m_Buff;

    private CarRaceTime m_CarRaceTime = null;

    /// <summary>
    /// Handle of the running yaw tween, kept so a new turn or leaving a drift can kill it first.
    /// </summary>
    protected DG.Tweening.Core.TweenerCore<float, float, FloatOptions> m_turnFwd;


    /// <summary>
    /// World displacement applied in the last frame the car moved; Clear zeroes it.
    /// </summary>
    public Vector3 vDeltaMoveDis;

    float m_fCurRotationSpeed;
    /// <summary>
    /// Number of collision contacts currently held; Clear starts it at 1 so the car counts as on
    /// the road, and reaching 0 on exit means airborne.
    /// </summary>
    int RoadCount;
    /// <summary>
    /// Grid index handed to the revive page, taken from the numeric name of the last object left,
    /// minus one.
    /// </summary>
    int m_DieGridIndex;
    /// <summary>
    /// Counter for tutorial prompts; its parity picks the flag passed in JudgeShowGuidePanel.
    /// </summary>
    int m_GuideSubIndex;
    /// <summary>
    /// Seconds since the current drift began; CheckToDriftAddSpeed parks it at -10000 once the
    /// boost fires.
    /// </summary>
    float m_fDriftCurTime;

    #endregion

    #region PropertyFields
    private float _m_fCurMoveSpeed;

    #endregion

    #region Exposed Methods

    public CarRaceTime CurCarRaceTime
    {
        get { return m_CarRaceTime; }
        set { m_CarRaceTime = value; }
    }

    /// <summary>
    /// Manhattan distance from the world origin in the horizontal plane, |x| + |z|; a position of
    /// (-30, 2, -40) gives 70.
    /// </summary>
    public float curRunLength
    {
        get
        {
            return Math.Abs(m_Trans.position.x) + Math.Abs(m_Trans.position.z);
        }
    }

    public Vector3 position
    {
        get
        {
            return m_Trans.position;
        }
    }

    public Transform BillBoardTrans
    {
        get { return m_BillBoardTrans; }
        set { m_BillBoardTrans = value; }
    }

    public CarDesc CurDesc
    {
        get
        {
            return m_Desc;
        }
    }

    /// <summary>
    /// Order matters: the descriptor is stored first because InitParams and InitRigidBody read it,
    /// and InitBuff must run before SetMaxMoveSpeed or a coin trigger uses m_Buff. Headlights start
    /// on when the weather light intensity is 0.5 or less.
    /// </summary>
    public void Init(CarDesc desc)
    {
        m_Desc = desc;

        InitParams();

        InitRigidBody();

        InitTrialEffect();

        InitTailGasEffect();

        InitCarWheel();

        CreateDriftEffect();

        InitLight();
        EnableLight(WeatherMgr.GetInstance().Lightintensity <= 0.5f);

        InitBuff();

        InitCarRaceTime();
    }

    /// <summary>
    /// Resets per-run values without touching effects or the transform; RoadCount becomes 1 so the
    /// first collision after a restart is not treated as a landing.
    /// </summary>
    public void Clear()
    {
        CurMoveSpeed = 0.0f;
        m_fCurRotationSpeed = DriftRotationSpeed;
        m_fCheckDieDeltaTime = 2.0f;
        RoadCount = 1;
        m_eState = m_eLastState = CarState.Invalid;
        m_GuideSubIndex = 0;
        m_DieGridIndex = 0;
        m_IsMouseDown = false;
        vDeltaMoveDis = Vector3.zero;
    }

    /// <summary>
    /// The heading is taken from the transform's forward before SetState(Move); if the race manager
    /// is not playing, SetState ignores Move and the car stays Invalid.
    /// </summary>
    public virtual void StartPlay()
    {
        Clear();

        EnableDriftEffects(false);

        if (!isAI)
        {
            SoundMgr.GetInstance().Play2DSound(AudioType.Car01, true);
        }

        m_GuideSubIndex = 0;
        m_CurMoveDir = m_Trans.forward;
        SetState(CarState.Move);

        WheelStartTurn();

        m_RigidBody.WakeUp();

        if (!isAI)
        {
            CarMgr.GetInstance().setFinishState(false);
        }
    }

    /// <summary>
    /// False here; a subclass returning true skips the player-only sounds, UI pages, failure
    /// counters and extra mass.
    /// </summary>
    public virtual bool isAI
    {
        get { return false; }
    }
    /// <summary>
    /// States in which UpdatePosition moves the car and the buff and race time are simulated; Die,
    /// WaitDie and Invalid leave it in place.
    /// </summary>
    public bool isCanMove
    {
        get
        {
            return m_eState == CarState.Move
                || m_eState == CarState.DriftLeft
                || m_eState == CarState.DriftRight
                || m_eState == CarState.Fly
                || m_eState == CarState.Finish;
        }
    }

    public bool isDie
    {
        get { return m_eState == CarState.Die; }
    }
    public bool isFly
    {
        get { return m_eState == CarState.Fly; }
    }
    public bool isDrifting
    {
        get
        {
            return m_eState == CarState.DriftLeft
                   || m_eState == CarState.DriftRight;
        }
    }
    /// <summary>
    /// True when the flattened heading points mostly along world left (-x), with a dot product of
    /// 0.9 or more; the vector is not renormalised after y is zeroed, so a tilted heading scores
    /// slightly lower.
    /// </summary>
    public bool isDown
    {
        get
        {
            // 忽略上下倾斜影响
            var ignoreDir = m_CurMoveDir;
            ignoreDir.y = 0;
            return Vector3.Dot(ignoreDir, Vector3.left) >= 0.9f;
        }
    }
    bool isCanCorrectRotation
    {
        get
        {
            return m_eState == CarState.Fly
                || m_eState == CarState.Move;
        }
    }
    /// <summary>
    /// The fall check in JudgeDie runs only while airborne.
    /// </summary>
    bool isCanCheckDie
    {
        get
        {
            return m_eState == CarState.Fly;
        }
    }
    /// <summary>
    /// Input is accepted in every state except Invalid and Die; OnDown and OnUp also reject Finish.
    /// </summary>
    bool isCanTurnSteer
    {
        get
        {
            return m_eState != CarState.Invalid && m_eState != CarState.Die;
        }
    }
    public bool isFinish
    {
        get { return m_eState == CarState.Finish; }
    }
    /// <summary>
    /// Backed by a field so the buff can change the speed by ref inside Simulate.
    /// </summary>
    public float CurMoveSpeed
    {
        get
        {
            return _m_fCurMoveSpeed;
        }
        set
        {
            _m_fCurMoveSpeed = value;
        }
    }

    /// <summary>
    /// Pressing steers toward left (-x): in the air it only turns the model with the yaw tween and
    /// leaves the state alone, on the ground it starts DriftLeft. The held flag lets a landing in
    /// OnCollisionEnter pick DriftLeft.
    /// </summary>
    public void OnDown()
    {
        if (isFinish || !isCanTurnSteer)
            return;
        if (isFly)
            StartTurnFwd(Vector3.back, Vector3.left);
        else
            SetState(CarState.DriftLeft);

        m_IsMouseDown = true;
    }

    /// <summary>
    /// Releasing steers toward back (-z) the same way, and a landing without the press picks
    /// DriftRight.
    /// </summary>
    public void OnUp()
    {
        if (isFinish || !isCanTurnSteer)
            return;

        if (isFly)
            StartTurnFwd(Vector3.left, Vector3.back);
        else
            SetState(CarState.DriftRight);

        m_IsMouseDown = false;
    }

    // 状态设置
    public virtual void SetState(CarState eState)
    {
        // Transition rules: while the race is not playing only Invalid is accepted; a repeat of
        // the current state is ignored; Finish is never left through here, so FinishRace assigns
        // Invalid directly; WaitDie can go only to Die.
        if (!RaceMgr.Inst.IsPlaying && eState != CarState.Invalid)
        {
            return;
        }
        if (m_eState == eState || m_eState == CarState.Finish)
            return;
        if (m_eState == CarState.WaitDie && eState != CarState.Die )
        {
            return;
        }

        // Killing the drift's yaw tween here stops its turn when the car goes to Move, Fly or any
        // other state; Enter methods that need a turn start a fresh one.
        if (m_eState == CarState.DriftLeft || m_eState == CarState.DriftRight)
            StopTurnFwd();
        m_eLastState = m_eState;
        m_eState = eState;
        ExecuteState();
    }
    /// <summary>
    /// Runs the Enter method for the state just stored; FinishRace also calls it directly after
    /// assigning Invalid.
    /// </summary>
    void ExecuteState()
    {
        switch (m_eState)
        {
            case CarState.Die: EnterDieState(); break;
            case CarState.DriftLeft: EnterDriftLeftState(); break;
            case CarState.DriftRight: EnterDriftRightState(); break;
            case CarState.Finish: EnterFinishState(); break;
            case CarState.Fly: EnterFlyState(); break;
            case CarState.Move: EnterMoveState(); break;
            case CarState.Invalid: EnterInvalidState(); break;
            case CarState.WaitDie: EnterWaitDieState(); break;
        }
    }

    // 主要Update逻辑
    protected virtual void Simulate(float fDeltaTime)
    {
        // The state step runs first, then the buff may change speed and heading by ref, so
        // UpdatePosition uses the values after both. DriftLeft and DriftRight pass the axis they
        // started from.
        switch (m_eState)
        {
            case CarState.Die: SimulateDieState(fDeltaTime); break;
            case CarState.DriftLeft: SimulateDriftState(Vector3.back, fDeltaTime); break;
            case CarState.DriftRight: SimulateDriftState(Vector3.left, fDeltaTime); break;
            case CarState.Finish: SimulateFinishState(fDeltaTime); break;
            case CarState.Fly: SimulateFlyState(fDeltaTime); break;
            case CarState.Move: SimulateMoveState(fDeltaTime); break;
            case CarState.Invalid: break;
            case CarState.WaitDie: SimulateWaitDieState(fDeltaTime); break;
        }
        if (m_Buff != null)
        {
            if (isCanMove)
                m_Buff.Simulate(fDeltaTime, ref _m_fCurMoveSpeed, ref m_CurMoveDir);
        }
        if (m_CarRaceTime != null)
        {
            if (isCanMove)
                m_CarRaceTime.Simulate(fDeltaTime, m_eState);
        }

        // Movement, rotation clamp, fall check and tail gas run after the state logic; if CheckDie
        // switches to Die, the next frame's state step handles it.
        UpdatePosition(fDeltaTime);
        CorrectRotation();
        CheckDie(fDeltaTime);
        CheckToShowTailGasEffect();
    }

    protected virtual void EnterMoveState()
    {
        EnableDriftEffects(false);
        // Snaps yaw to the nearer track axis when driving straight again.
        CorrectRotationY();
    }

    protected virtual void SimulateMoveState(float fDeltaTime)
    {
        // 关闭漂移特效
        EnableDriftEffects(false);
        // 修改当前总朝向
        m_CurMoveDir = m_Trans.forward;
    }

    protected virtual void EnterDriftLeftState()
    {
        SetDriftParams(Vector3.back, Vector3.left);
    }
    protected virtual void EnterDriftRightState()
    {
        SetDriftParams(Vector3.left, Vector3.back);
    }
    /// <summary>
    /// Drift effects and the drift sound start only when 0.05 or more of the heading component
    /// remains to turn, so a nearly finished drift is silent. If the heading is already at the
    /// target, TestEndDrift switches to Move here and the yaw tween below still starts. The drift
    /// timer restarts for the boost check.
    /// </summary>
    void SetDriftParams(Vector3 vFromDir, Vector3 vTargetDir)
    {
        if (!TestEndDrift())
        {
            EnableDriftEffects(true);
            if (!isAI)
            {
                SoundMgr.GetInstance().Play2DSound(AudioType.Drift01, false);
            }
        }
        StartTurnFwd(vFromDir, vTargetDir);
        m_fDriftCurTime = 0;
    }
    protected virtual void SimulateDriftState(Vector3 vFromDir, float fDeltaTime)
    {
        // A stopped car would give a zero radius below, so it drops back to Move instead of
        // drifting.
        if (CurMoveSpeed == 0)
        {
            SetState(CarState.Move);
            return;
        }
        if (RaceMgr.Inst.isCanUseDriftAddSpeed)
        {
            CheckToDriftAddSpeed(fDeltaTime);
        }
        // 计算当前朝向
        var distance = CurMoveSpeed * fDeltaTime;
        // Distance over radius is the arc angle, so speed cancels and leaves deltaTime /
        // DriftControl. With 0.02 s and DriftControl 0.5 that is 0.04 rad per frame, about 40
        // frames for 90 degrees. Left drifts use a negative angle, turning back (-z) toward left
        // (-x); right drifts use a positive one, turning left toward back.
        var radius = CurMoveSpeed * DriftControl;
        var radianDelta = (m_eState == CarState.DriftLeft ? -1 : 1) * distance / radius;
        m_CurMoveDir = RotateByY(m_CurMoveDir, radianDelta);

        TestEndDrift();
    }
    /// <summary>
    /// Ends a drift once the heading crosses its target axis: DriftLeft ends when z reaches 0
    /// (heading along -x) and DriftRight when x reaches 0 (heading along -z); the crossed component
    /// is set to exactly 0 and the car goes to Move. While still turning it returns whether less
    /// than 0.05 remains; in every other case it returns true.
    /// </summary>
    bool TestEndDrift()
    {
        float RotationTarget = 0.0f;
        // 结束漂移
        if (m_eState == CarState.DriftLeft)
        {
            if (m_CurMoveDir.z >= RotationTarget)
            {
                m_CurMoveDir.z = RotationTarget;
                SetState(CarState.Move);
            }
            else
            {
                return ((RotationTarget - m_CurMoveDir.z) < 0.05f);
            }
        }
        if (m_eState == CarState.DriftRight)
        {
            if (m_CurMoveDir.x >= RotationTarget)
            {
                m_CurMoveDir.x = RotationTarget;
                SetState(CarState.Move);
            }
            else
            {
                return ((RotationTarget - m_CurMoveDir.x) < 0.05f);
            }
        }
        return true;
    }


    /// <summary>
    /// Rotates the x and z components by the given radians, leaving y alone; x goes into a
    /// temporary because the new z needs the old x. Example: (0, 0, -1) rotated by -pi/2 gives (-1,
    /// 0, 0).
    /// </summary>
    static Vector3 RotateByY(Vector3 p, float radian)
    {
        var cos = (float)Math.Cos(radian);
        var sin = (float)Math.Sin(radian);
        var x = p.x * cos - p.z * sin;
        p.z = p.x * sin + p.z * cos;
        p.x = x;
        return p;
    }

    protected virtual void EnterFlyState()
    {
        // The vertical component is dropped so the heading moves the car only horizontally while
        // airborne.
        m_CurMoveDir.y = 0;
        EnableDriftEffects(false);
    }

    protected virtual void SimulateFlyState(float fDeltaTime)
    {
    }

    /// <summary>
    /// For the player outside AI mode, a revive offer replaces the normal death when allowed: the
    /// car goes Invalid, which deactivates it, the revive page receives the grid index, and AI cars
    /// pause. Otherwise ContinueDie settles the loss.
    /// </summary>
    protected virtual void EnterDieState()
    {
        if (!isAI)
        {
            SoundMgr.GetInstance().StopSound(AudioType.Car01);
            SoundMgr.GetInstance().Play2DSound(AudioType.Lose01, false);
        }

        EnableTrailRenderer(false);

        if (!isAI)
        {
            if (RaceMgr.Inst.isAIMode)
            {
                ContinueDie();
            }
            else
            {
                if (RaceMgr.Inst.CanReivive() && LoadingMgr.Inst.IsShowVideoBtn)
                {
                    SetState(CarState.Invalid);
                    PageMgr.ShowPage<UIResurgence>(m_DieGridIndex);
                    CarMgr.GetInstance().PauseAI();
                    RecycleCarHeadInfo();
                }
                else
                {
                    ContinueDie();
                }
            }
        }

        WheelStopTurn();

        CloseGuidePanel();
        PageMgr.ClosePage<UIProgress>();
    }

    /// <summary>
    /// Records the loss: AI mode clears the multi-map fail count, normal maps raise MapFailCount,
    /// and outside endless mode the map's normal speed is set with false. ChangeAdvScore then gets
    /// OnDieAdColse as the callback that ends the race and opens the result page.
    /// </summary>
    public void ContinueDie()
    {
        if (RaceMgr.Inst.isAIMode)
        {
            Global.gPlayerData.MultiMapFailCount = 0;
        }
        else
        {
            if (!RaceMgr.Inst.isEndless)
            {
                Global.gPlayerData.MapFailCount++;
            }
        }

        if (!RaceMgr.Inst.isEndless)
        {
            RaceNormal currentRace = RaceMgr.Inst.CurRaceMode as RaceNormal;
            currentRace.GetMapNormalSpeed.SetSpeed(false, RaceMgr.Inst.GetMapLevel());
        }

        Global.gPlayerData.ChangeAdvScore(1, OnDieAdColse);
    }

    /// <summary>
    /// Brings speed to 0 over FlySubSpeedTime seconds, because a scale of 0 makes the step
    /// MoveSpeed / FlySubSpeedTime per second, for example 30 / 1.5 = 20 per second. The car is not
    /// translated in Die, since isCanMove excludes it.
    /// </summary>
    protected virtual void SimulateDieState(float fDeltaTime)
    {
        SubMoveSpeed(fDeltaTime, 0.0f, -1);
    }

    protected virtual void EnterFinishState()
    {
        EnableDriftEffects(false);
        var from = m_Trans.forward;
        // The finish collider's forward is negated to give the direction the car drives out along
        // and faces.
        var finishDir = -m_FinishForward;
        // y is cleared so the exit heading stays horizontal.
        finishDir.y = 0;
        StartTurnFwd(from, finishDir);
        // Speed ends at MoveSpeed if it was at most half of it or above it, and is kept otherwise:
        // with MoveSpeed 30, 10 becomes 30, 20 stays 20 and 40 becomes 30.
        if (CurMoveSpeed <= MoveSpeed * 0.5f)
        {
            CurMoveSpeed = MoveSpeed;
        }
        m_CurMoveDir = finishDir;
        if (CurMoveSpeed > MoveSpeed)
        {
            CurMoveSpeed = MoveSpeed;
        }


        //test   
        if (GameInit.g_Init.isTest)
        {
            RaceMgr.Inst.SetMapLevel(RaceMgr.Inst.GetMapLevel() + 1);
            RaceMgr.Inst.StartTest();
        }
        WheelStopTurn();

        if (!isAI)
        {
            SoundMgr.GetInstance().StopSound(AudioType.Car01);
            SoundMgr.GetInstance().Play2DSound(AudioType.Drift01, false);
            // The result page waits in a coroutine; deactivating the object before it finishes
            // stops it.
            StartCoroutine(DelayShowPanel());
            if (Global.gPlayerData.iGuideId == GuideEnum.Guide02)
            {
                PageMgr.ClosePage<UIGuide>();
                Global.gPlayerData.iGuideId = GuideEnum.Guide03;
            }

            if (!RaceMgr.Inst.isEndless)
            {
                RaceNormal currentRace = RaceMgr.Inst.CurRaceMode as RaceNormal;
                currentRace.GetMapNormalSpeed.SetSpeed(true, RaceMgr.Inst.GetMapLevel());
            }

            if (RaceMgr.Inst.isAIMode)
            {

            }
            else
            {
                // The failure count since the last finish is reported with the level and then
                // cleared.
                if (Global.gPlayerData.MapFailCount > 0)
                {
                    ThirdPartEventTool.UnitFinishMap(Global.gPlayerData.MapFailCount, RaceMgr.Inst.GetMapLevel());
                    Global.gPlayerData.MapFailCount = 0;
                }
                else
                {
                    Debugger.Log("UnitFinishMap");
                    ThirdPartEventTool.UnitFinishMap(0, RaceMgr.Inst.GetMapLevel());
                }
            }

            CarMgr.GetInstance().setFinishState(true);
        }
        m_Buff.StopBuff(CarBuffType.Invail);
    }

    protected virtual void SimulateFinishState(float fDeltaTime)
    {
        // ForceTime 1 makes the car lose MoveSpeed per second toward 0, so from MoveSpeed it stops
        // in one second; EnterFinishState has already capped any higher speed.
        SubMoveSpeed(fDeltaTime, 0f, 1.0f);
    }

    /// <summary>
    /// Deactivating the object stops its Update and coroutines, so Simulate no longer runs until it
    /// is reactivated; the rigidbody is also put to sleep.
    /// </summary>
    protected virtual void EnterInvalidState()
    {
        gameObject.SetActive(false);
        CurMoveSpeed = 0;
        m_RigidBody.Sleep();
    }

    /// <summary>
    /// The car stops at once and waits the configured time before dying; SetState lets WaitDie lead
    /// nowhere but Die.
    /// </summary>
    protected virtual void EnterWaitDieState()
    {
        ResetWaitDieState();
        CurMoveSpeed = 0f;
    }

    protected virtual void SimulateWaitDieState(float fDeltaTime)
    {
        // A configured wait of 0 or less never counts down, so the car stays in WaitDie.
        if (m_fWaitDieTime > 0)
        {
            m_fWaitDieTime -= fDeltaTime;
            if (m_fWaitDieTime <= 0)
            {
                SetState(CarState.Die);
            }
        }
    }

    void ResetWaitDieState()
    {
        m_fWaitDieTime = Excel_Conf.GetConfigFloatValue(Excel_Conf.Wait_Die_Time);
    }
    /// <summary>
    /// Moves by speed * deltaTime along the heading in world space; speed 20 over 0.02 s is 0.4
    /// units. Distance is added to the run cache only while neither x nor z of the heading is
    /// positive, that is, pointing into the back-left quadrant.
    /// </summary>
    void UpdatePosition(float fDeltaTime)
    {
        if (!isCanMove)
            return;
        float moveDistance = CurMoveSpeed * fDeltaTime;
        vDeltaMoveDis = m_CurMoveDir * moveDistance;
        m_Trans.Translate(vDeltaMoveDis, Space.World);

        if (m_CurMoveDir.x <= 0 && m_CurMoveDir.z <= 0)
        {
            AddDisCache(fDeltaTime);
        }

        WhellUpdate();
    }
    void AddMoveSpeed(float fDeltaTime)
    {
        if (CurMoveSpeed < MoveSpeed)
        {
            CurMoveSpeed += MoveSpeed / SpeedAddTime * fDeltaTime;
        }
        if (CurMoveSpeed > MoveSpeed)
        {
            CurMoveSpeed = MoveSpeed;
        }
    }
    /// <summary>
    /// Lowers speed toward a floor of MoveSpeed times a scale, by a step that would cover MoveSpeed
    /// minus the floor in the given time; a negative ForceScale or ForceTime falls back to
    /// FlySubSpeedScale or FlySubSpeedTime. Speed below the floor is raised to it. Example:
    /// MoveSpeed 30, scale 0.5 and time 1.5 give a floor of 15 and 10 per second.
    /// </summary>
    void SubMoveSpeed(float fDeltaTime, float ForceScale = -1.0f, float ForceTime = -1.0f)
    {
        float FlySubSpeedMin = MoveSpeed * FlySubSpeedScale;
        if (ForceScale >= 0)
            FlySubSpeedMin = MoveSpeed * ForceScale;

        float SubStep = (MoveSpeed - FlySubSpeedMin) / FlySubSpeedTime * fDeltaTime;
        if (ForceTime >= 0)
            SubStep = (MoveSpeed - FlySubSpeedMin) / ForceTime * fDeltaTime;
        if (CurMoveSpeed > FlySubSpeedMin)
        {
            CurMoveSpeed -= SubStep;
        }
        if (CurMoveSpeed < FlySubSpeedMin)
        {
            CurMoveSpeed = FlySubSpeedMin;
        }
    }
    /// <summary>
    /// Roll for the yaw tween: +TurnTiltAngle in DriftLeft, -TurnTiltAngle in DriftRight, otherwise
    /// the transform's current roll so the tween leaves it unchanged.
    /// </summary>
    float tilt
    {
        get
        {
            var degTilt = 0f;
            // 倾斜
            if (TurnTiltAngle > 0f)
            {
                switch (m_eState)
                {
                    case CarState.DriftLeft:
                        degTilt = TurnTiltAngle;
                        break;
                    case CarState.DriftRight:
                        degTilt = -TurnTiltAngle;
                        break;
                    default:
                        // Outside a drift the car's current z roll is kept. CorrectRotation limits
                        // roll to ±fMaxRotationZ only in Move and Fly.
                        degTilt = m_Trans.eulerAngles.z;
                        break;
                }
            }
            else
            {
                degTilt = m_Trans.eulerAngles.z;
            }
            return degTilt;
        }
    }
    void StopTurnFwd()
    {
        if (m_turnFwd != null)
            m_turnFwd.Kill();
    }
    /// <summary>
    /// Tweens a local yaw value linearly from the current euler y to the angle for the target
    /// direction over TurnFwdDuration, and every tween update writes that yaw and the tilt to the
    /// transform. The yaw is interpolated as a plain number, so the turn goes the numeric way
    /// between the two angles; any earlier tween is killed first so two never fight over the
    /// rotation.
    /// </summary>
    void StartTurnFwd(Vector3 vFromDir, Vector3 vTargetDir)
    {
        StopTurnFwd();

        float deg = m_Trans.eulerAngles.y;
        float target = ExtendTool.ForwardToAngle(vTargetDir).y;
        m_turnFwd = DOTween.To(() => deg, v => deg = v, target, TurnFwdDuration)
            .SetEase(Ease.Linear, TurnFwdAngleRate)
            .OnUpdate(() =>
            {
                var euler = m_Trans.eulerAngles;
                euler.y = deg;
                euler.z = tilt;
                m_Trans.eulerAngles = euler;
            });
    }

    private void ResetCheckDieTime()
    {
        m_fCheckDieDeltaTime = 2.0f;
    }

    void CheckDie(float fDeltaTime)
    {
        if (JudgeDie(fDeltaTime))
        {
            SetState(CarState.Die);
        }
    }

    /// <summary>
    /// In Fly the ground check is rate limited: a 2 second countdown must run out, then one raycast
    /// of 8 units goes down against the road mask, and no hit means death; the countdown restarts
    /// after each check. Outside Fly it is reset, so each flight gets the full 2 seconds before the
    /// first check.
    /// </summary>
    bool JudgeDie(float fDeltaTime)
    {
        //判断死亡
        if (transform.position.y < -10.0f)
        {
            // 掉进深渊
        }

        if (isCanCheckDie)
        {
            if (m_fCheckDieDeltaTime > 0.0f)
            {
                m_fCheckDieDeltaTime -= fDeltaTime;
                return false;
            }
            ResetCheckDieTime();

            // Starting 0.1 above the car's position lets the ray still hit a road surface level
            // with the car.
            var pos = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
            var ray = new Ray(pos, Vector3.down);
            RaycastHit hit;
            return !Physics.Raycast(ray, out hit, 8.0f, RoadMask);
        }
        ResetCheckDieTime();
        return false;
    }
    #endregion

    #region Unity Messages

    /// <summary>
    /// Caches the transform before Init or any other method reads m_Trans.
    /// </summary>
    protected virtual void Awake()
    {
        m_Trans = transform;
    }
    protected virtual void Update()
    {
        Simulate(Time.deltaTime);

        JudgeShowGuidePanel();

        RefreshTrialEffectTime();
    }

    /// <summary>
    /// Counts down the startup delay set in InitParams (0.5 s); when it ends the trails are shown,
    /// and until then collisions do not show them.
    /// </summary>
    void RefreshTrialEffectTime()
    {
        if (curShowTrialEffectTime > 0)
        {
            curShowTrialEffectTime -= Time.deltaTime;
            if (curShowTrialEffectTime <= 0)
            {
                curShowTrialEffectTime = 0;
                EnableTrailRenderer(true);
            }
        }
    }

    /// <summary>
    /// Every new contact counts toward RoadCount, whatever its layer. Layer 10 records the
    /// collider's forward for EnterFinishState and finishes, and layer 2 starts WaitDie unless the
    /// car is Invalid. Any other contact made while RoadCount is 0 or less is a landing, and its
    /// drift side follows the held input: pressed gives DriftLeft, released DriftRight.
    /// </summary>
    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (!RaceMgr.Inst.IsPlaying)
        {
            return;
        }

        var layer = collision.gameObject.layer;

        if (layer == 10)
        {
            //需要取反
            m_FinishForward = collision.transform.forward;
            SetState(CarState.Finish);
        }
        else if (layer == 2 && m_eState != CarState.Invalid)
        {
            SetState(CarState.WaitDie);
        }
        else
        {
            if (RoadCount <= 0)
            {
                if (m_IsMouseDown)
                {
                    SetState(CarState.DriftLeft);
                }
                else
                {
                    SetState(CarState.DriftRight);
                }
            }
        }
        RoadCount++;

        // A landing does not show trails while the startup delay is still running.
        if (curShowTrialEffectTime <= 0)
        {
            EnableTrailRenderer(RoadCount > 0);
        }
    }

    /// <summary>
    /// Losing the last contact makes the car Fly unless it has finished. Objects named with an
    /// integer record the grid index for the revive page: a name of 7 stores 6, and 0 stores 0
    /// after clamping; other names leave the stored index as it was.
    /// </summary>
    protected virtual void OnCollisionExit(Collision collision)
    {
        if (!RaceMgr.Inst.IsPlaying)
        {
            return;
        }
        RoadCount--;

        if (RoadCount <= 0)
        {
            if (!isFinish)
            {
                SetState(CarState.Fly);
            }
        }

        EnableTrailRenderer(RoadCount > 0);

        int nameIndex = 0;
        if (int.TryParse(collision.gameObject.name, out nameIndex))
        {
            m_DieGridIndex = nameIndex - 1;
            if (m_DieGridIndex < 0)
            {
                m_DieGridIndex = 0;
            }
        }
    }

    /// <summary>
    /// Coins are looked up on the trigger's parent. The boost target is MoveSpeed plus the coin's
    /// AddSpeed scaled by the add multiplier when positive or the sub multiplier otherwise; with
    /// MoveSpeed 30, AddSpeed 10 and multiplier 1 the ping-pong buff runs between 30 and 40 using
    /// the coin's times.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider collider)
    {
        SceneObjCoin coin = collider.transform.parent.GetComponent<SceneObjCoin>();
        if (coin != null && m_Buff != null)
        {
            var speed = MoveSpeed + coin.AddSpeed * (coin.AddSpeed > 0 ? m_BuffSpeedAddParam : m_BUffSpeedSubParam);
            m_Buff.AddBuff(CarBuffType.PingPongSpeed, coin.AddTime, MoveSpeed, speed, coin.KeepTime);
        }
    }

    #endregion

    #region MyFun

    //init
    protected virtual void InitParams()
    {
        // Copies the tuning values from the descriptor; the trail delay starts at 0.5 s here.
        SpeedAfterDriftPercent = m_Desc.driftSpeed_percentage;
        FlySubSpeedTime = m_Desc.flyTime;
        FlySubSpeedScale = m_Desc.flyScale;
        DriftControl = m_Desc.control;
        TurnFwdDuration = m_Desc.turnFwdDuration;
        TurnFwdAngleRate = m_Desc.turnFwdAngleRate;
        TurnTiltAngle = m_Desc.turnTiltAngle;
        curShowTrialEffectTime = 0.5f;

        // Config values are in milliseconds; multiplying by 0.001 gives seconds, so 500 becomes
        // 0.5.
        drift_addSpeed_before_time = Excel_Conf.GetConfigFloatValue(Excel_Conf.drift_addSpeed_before_time) * 0.001f;
        drift_addSpeed_keep_time = Excel_Conf.GetConfigFloatValue(Excel_Conf.drift_addSpeed_keep_time) * 0.001f;
        drift_addSpeed_start_time = Excel_Conf.GetConfigFloatValue(Excel_Conf.drift_addSpeed_start_time) * 0.001f;

        // The mask is static, so each car's Init rewrites the same value.
        RoadMask = LayerMask.GetMask("Road");
    }
    void InitBuff()
    {
        m_Buff = new CarBuff();
        m_Buff.Init(m_Trans);
    }
    /// <summary>
    /// Needs Init first, because it uses m_Buff and m_Desc. A positive maximum starts a speed buff
    /// ramping from the current speed to the new MoveSpeed over the descriptor's acceleration
    /// value; zero or less only stores the value.
    /// </summary>
    public void SetMaxMoveSpeed(float speedMax)
    {
        MoveSpeed = speedMax;
        if (speedMax > 0)
        {
            m_Buff.AddBuff(CarBuffType.AddSpeed, m_Desc.acc_speed, CurMoveSpeed, MoveSpeed);
        }
    }
    /// <summary>
    /// Reuses an existing Rigidbody if there is one. Y rotation is frozen so physics cannot yaw the
    /// car; yaw comes from the tweens and CorrectRotationY. Player cars get extra mass from config.
    /// </summary>
    void InitRigidBody()
    {
        m_RigidBody = gameObject.AddMissingComponent<Rigidbody>();
        m_RigidBody.drag = 0;
        m_RigidBody.angularDrag = 0;
        m_RigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        m_RigidBody.constraints = RigidbodyConstraints.FreezeRotationY;
        m_RigidBody.mass = m_Desc.mass;
        m_RigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        if (!isAI)
        {
            m_RigidBody.mass += Excel_Conf.GetConfigFloatValue(Excel_Conf.PlayerCarMassAdd);
        }
    }

    /// <summary>
    /// In Move and Fly, pitch is kept within ±20 degrees and roll within ±10 by rotating back the
    /// excess; a pitch of 25 gives targetX -5 and a roll of -14 gives targetZ 4. The angles come
    /// from ExtendTool.AngleBetween180 so they can be compared against signed limits.
    /// </summary>
    void CorrectRotation()
    {
        if (!isCanCorrectRotation)
            return;
        var deg = ExtendTool.AngleBetween180(m_Trans.eulerAngles);

        float MaxRotationX = fMaxRotationX;
        float MaxRotationZ = fMaxRotationZ;

        float targetX = 0;
        float targetZ = 0;


        if (deg.x > MaxRotationX)
        {
            targetX = MaxRotationX - deg.x;
        }
        else if (deg.x < -MaxRotationX)
        {
            targetX = -MaxRotationX - deg.x;
        }

        if (deg.z > MaxRotationZ)
        {
            targetZ = MaxRotationZ - deg.z;
        }
        else if (deg.z < -MaxRotationZ)
        {
            targetZ = -MaxRotationZ - deg.z;
        }



        if (targetX != 0 || targetZ != 0)
        {
            m_Trans.Rotate(targetX, 0, targetZ);
        }
    }
    /// <summary>
    /// Snaps yaw to the track axis the forward vector is closer to: 270 faces -x (left) and 180
    /// faces -z (back), and a tie picks 180. Pitch and roll are kept.
    /// </summary>
    void CorrectRotationY()
    {
        var dirFront = Vector3.Dot(m_Trans.forward, Vector3.back);
        var dirSide = Vector3.Dot(m_Trans.forward, Vector3.left);

        var euler = m_Trans.eulerAngles;
        if (dirFront < dirSide)
        {
            euler.y = 270;
        }
        else
        {
            euler.y = 180;
        }
        m_Trans.eulerAngles = euler;
    }

    /// <summary>
    /// Distance driven while heading into the back-left quadrant, added in UpdatePosition and reset
    /// through ResetRunDis.
    /// </summary>
    float m_fCurDis;
    public float fDisCache { get { return m_fCurDis; } }
    public void ResetRunDis(float val = 0)
    {
        m_fCurDis = val;
    }
    void AddDisCache(float fDeltaTime)
    {
        m_fCurDis += CurMoveSpeed * fDeltaTime;
    }

    GameObject mPlayEffect;
    /// <summary>
    /// Loads the drift effect once and parents it 1.2 units behind the car; it starts hidden and
    /// EnableDriftEffects toggles it.
    /// </summary>
    void CreateDriftEffect()
    {
        if (mPlayEffect == null)
        {
            var effectObj = ResourceMgr.LoadEffect("TX_TuoWei_1");
            effectObj.transform.SetParent(transform);
            effectObj.transform.localPosition = new Vector3(0, 0, -1.2f);
            effectObj.transform.localRotation = Quaternion.identity;
            mPlayEffect = effectObj;
        }
        EnableDriftEffects(false);
    }
    void EnableDriftEffects(bool enable)
    {
        if (mPlayEffect != null)
        {
            mPlayEffect.SetActive(enable);
        }
    }

    //用于显示尾迹
    List<TrailRenderer> m_trailRendererList = new List<TrailRenderer>();

    /// <summary>
    /// Searches only while the list is empty: each child named Wheel_BL_R or Wheel_BR_L has its
    /// rotation reset and gets an inactive trail effect, whose TrailRenderer is kept for
    /// EnableTrailRenderer.
    /// </summary>
    void InitTrialEffect()
    {
        if (m_trailRendererList.Count <= 0)
        {
            var childTrans = m_Trans.GetComponentsInChildren<Transform>();
            for (int i = 0; i < childTrans.Length; i++)
            {
                if (childTrans[i].name == "Wheel_BL_R" || childTrans[i].name == "Wheel_BR_L")
                {
                    childTrans[i].localEulerAngles = new Vector3(0f, 0f, 0f);

                    var tmpTrialEffectObj = ResourceMgr.LoadEffect("TrialEffect");
                    tmpTrialEffectObj.SetActive(false);
                    var tmpTrailRenderer = tmpTrialEffectObj.GetComponent<TrailRenderer>();
                    m_trailRendererList.Add(tmpTrailRenderer);
                    tmpTrialEffectObj.transform.SetParent(childTrans[i].transform);
                    tmpTrialEffectObj.transform.localPosition = Vector3.zero;
                    tmpTrialEffectObj.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
                }
            }
        }
    }

    /// <summary>
    /// Last shown state of the trails, so repeat calls with the same value do nothing; it starts
    /// false to match the inactive trail objects.
    /// </summary>
    bool m_bisShow = false;

    Vector3 trailShowAngles = new Vector3(90f, 0f, 0f);
    Vector3 trailHideAngles = new Vector3(180f, 90f, 0f);
    /// <summary>
    /// Besides activating the trail objects, this sets their local rotation to the show or hide
    /// angles.
    /// </summary>
    void EnableTrailRenderer(bool isShow)
    {
        if (m_bisShow == isShow)
        {
            return;
        }

        m_bisShow = isShow;

        if (m_trailRendererList == null)
        {
            return;
        }

        for (int i = 0; i < m_trailRendererList.Count; i++)
        {
            m_trailRendererList[i].gameObject.SetActive(isShow);
            if (isShow)
            {
                m_trailRendererList[i].transform.localEulerAngles = trailShowAngles;
            }
            else
            {
                m_trailRendererList[i].transform.localEulerAngles = trailHideAngles;
            }
        }
    }


    //用于显示尾气
    const string cfg_TailGasEffectName = "car_weiqi_1";
    List<GameObject> m_TailGasList = new List<GameObject>();
    bool bGasEnable;
    /// <summary>
    /// Searches children, inactive ones included, for names containing the mount name and attaches
    /// a tail gas effect on layer 0 to each; all are then hidden and the flag cleared so
    /// CheckToShowTailGasEffect starts from hidden.
    /// </summary>
    void InitTailGasEffect()
    {
        if (m_TailGasList.Count <= 0)
        {
            var childTrans = m_Trans.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < childTrans.Length; i++)
            {
                if (childTrans[i].name.Contains(cfg_GuadianName))
                {
                    var tmpTailEffectObj = ResourceMgr.LoadEffect(cfg_TailGasEffectName);                    
                    tmpTailEffectObj.transform.parent = childTrans[i];
                    tmpTailEffectObj.transform.localPosition = Vector3.zero;
                    tmpTailEffectObj.transform.eulerAngles = Vector3.zero;
                    tmpTailEffectObj.transform.localScale = Vector3.one;
                    tmpTailEffectObj.ChangeLayer(0);
                    m_TailGasList.Add(tmpTailEffectObj);                    
                }
            }
        }
        EnableTailGasEffect(false);
        bGasEnable = false;
    }

    /// <summary>
    /// Gas shows while speed is above MoveSpeed; the cached flag limits SetActive calls to actual
    /// changes.
    /// </summary>
    void CheckToShowTailGasEffect()
    {
        bool bGasCanShow = this.CurMoveSpeed > MoveSpeed;
        if (bGasEnable != bGasCanShow)
        {
            bGasEnable = bGasCanShow;
            EnableTailGasEffect(bGasEnable);
        }        
    }

    void EnableTailGasEffect(bool enable)
    {
        foreach (var tmpTail in m_TailGasList)
        {
            tmpTail.SetActive(enable);
        }
    }

    //车轮子
    string[] WheelNameList = { "Wheel_FR", "Wheel_FL", "Wheel_BR", "Wheel_BL", "Wheel_ML", "Wheel_MR" };
    List<CarWheel> m_ListWheel = new List<CarWheel>();

    #region Car wheel

    /// <summary>
    /// For each wheel name, the first child with exactly that name gets a CarWheel; names
    /// containing R are right wheels, so Wheel_FR, Wheel_BR and Wheel_MR are right and Wheel_FL,
    /// Wheel_BL and Wheel_ML are left. Names not found are skipped.
    /// </summary>
    void InitCarWheel()
    {
        foreach (var wheelName in WheelNameList)
        {
            foreach (Transform childTransItem in m_Trans.GetComponentsInChildren<Transform>())
            {
                if (childTransItem.name == wheelName)
                {
                    var wheel = childTransItem;
                    if (wheel != null)
                    {
                        var wheelType = CarWheelType.Left;
                        if (wheel.name.Contains("R"))
                        {
                            wheelType = CarWheelType.Right;
                        }
                        var carWheel = wheel.gameObject.AddMissingComponent<CarWheel>();
                        carWheel.Init(CurMoveSpeed, wheelType);
                        m_ListWheel.Add(carWheel);
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Called from UpdatePosition, so wheel speed is refreshed only in states where the car moves.
    /// </summary>
    void WhellUpdate()
    {
        foreach (var wheel in m_ListWheel)
        {
            wheel.UpdateSpeed(CurMoveSpeed);
        }
    }

    void WheelStartTurn()
    {
        foreach (var wheel in m_ListWheel)
        {
            wheel.StartTurn();
        }
    }

    void WheelStopTurn()
    {
        foreach (var wheel in m_ListWheel)
        {
            wheel.StopTurn();
        }
    }

    #endregion

    /// <summary>
    /// Limits in degrees for CorrectRotation: pitch ±20 and roll ±10.
    /// </summary>
    float fMaxRotationX = 20.0f;
    float fMaxRotationZ = 10.0f;


    /// <summary>
    /// Callback after the finish ad score: ends the race as a success, then opens the page for the
    /// mode, and AI mode also reports a multi-map finish.
    /// </summary>
    void OnAdColse()
    {
        FinishRace(true);
        if (RaceMgr.Inst.isEndless)
        {
            PageMgr.ShowPage<UIEndlessEndFight>();
        }else if (RaceMgr.Inst.isAIMode)
        {
            bool isSucceed = CarMgr.GetInstance().GetSelfCarSuccessed();
            PageMgr.ShowPage<UIMacthEndFight>(isSucceed);
            ThirdPartEventTool.UnitFinish_multimap(0, RaceMgr.Inst.GetMapLevel());
        }
        else
        {
            PageMgr.ShowPage<UIEndFight>(true);
        } 
    }
    /// <summary>
    /// Callback after a death: ends the race as a failure; during the second guide step the normal
    /// race restarts at once with UI input re-enabled, instead of showing a result page.
    /// </summary>
    void OnDieAdColse()
    {
        FinishRace(false);
        if (RaceMgr.Inst.isEndless)
        {
            PageMgr.ShowPage<UIEndlessEndFight>();
        }else if (Global.gPlayerData.iGuideId == GuideEnum.Guide02)
        {           
            UIRoot.Instance.EnableEventSystem(true);
            UIRoot.Instance.EnableUICamera(true);
            RaceMgr.Inst.StartNormal();
        }
        else if (RaceMgr.Inst.isAIMode)
        {
            PageMgr.ShowPage<UIMacthEndFight>(false);
        }
        else
        {           
            PageMgr.ShowPage<UIEndFight>(false);
        }
    }

    /// <summary>
    /// SetState refuses to leave Finish, so a finished car reaches Invalid by assigning the state
    /// and running ExecuteState directly; either way the object is deactivated before the log
    /// event, the race stop and the cleanup.
    /// </summary>
    void FinishRace(bool isSuccess)
    {
        Global.gPlayerData.ChangeMapLevelComplete();

        if (m_eState == CarState.Finish)
        {
            m_eState = CarState.Invalid;
            ExecuteState();
        }
        else
        {
            SetState(CarState.Invalid);
        }
        SendAppLogEvent(isSuccess);



        RaceMgr.Inst.Stop();
        RecycleCarHeadInfo();
        CarMgr.GetInstance().ResetAICar();
    }

    /// <summary>
    /// Play time in whole seconds from StartPlayTime read as DateTime ticks, so 1,234,000,000 ticks
    /// is 123 seconds. One end event is sent per mode, with run length only in endless mode and the
    /// level only in the other two.
    /// </summary>
    void SendAppLogEvent(bool isSuccess)
    {
        int diff = (int)((DateTime.Now.Ticks - RaceMgr.Inst.StartPlayTime) / TimeSpan.TicksPerSecond);

        if (RaceMgr.Inst.isEndless)
        {
            int length = (int)CarMgr.GetInstance().GetCurRunLength();
            ThirdPartAppLogEventTool.SendEndPlay("无尽模式", 0, "success", length, diff, 0, "no");
        }
        else if (RaceMgr.Inst.isAIMode)
        {
            bool isSucceed = CarMgr.GetInstance().GetSelfCarSuccessed();
            ThirdPartAppLogEventTool.SendEndPlay("对战模式", Global.gPlayerData.IMatchMapLevel, isSucceed ? "success" : "fail", 0, diff, 0, "no");
        }
        else
        {
            ThirdPartAppLogEventTool.SendEndPlay("普通模式", Global.gPlayerData.IMapLevel, isSuccess ? "success" : "fail", 0, diff, 0, "no");
        }
    }

    /// <summary>
    /// After one second UI input is re-enabled. An AI-mode win, or any finish outside AI mode,
    /// shows the victory page and sound and after 2.4 s more requests the finish ad score; an
    /// AI-mode loss waits 2.4 s and calls EnterDieState directly, since SetState cannot leave
    /// Finish.
    /// </summary>
    IEnumerator DelayShowPanel()
    {
        yield return new WaitForSeconds(1.0f);
        UIRoot.Instance.EnableEventSystem(true);
        UIRoot.Instance.EnableUICamera(true);

        if (RaceMgr.Inst.isAIMode)
        {
            var isSucceed = CarMgr.GetInstance().GetSelfCarSuccessed();
            if (isSucceed)
            {
                PageMgr.ShowPage<UIPlayEffect>();
                SoundMgr.GetInstance().Play2DSound(AudioType.Victory01, false);
                yield return new WaitForSeconds(2.4f);
                DelayShowEffect();
            }
            else
            {
                yield return new WaitForSeconds(2.4f);
                EnterDieState();
            }
        }
        else
        {
            PageMgr.ShowPage<UIPlayEffect>();
            SoundMgr.GetInstance().Play2DSound(AudioType.Victory01, false);
            yield return new WaitForSeconds(2.4f);
            DelayShowEffect();
        }
    }

    /// <summary>
    /// Player only; ChangeAdvScore gets OnAdColse as the callback that ends the race.
    /// </summary>
    void DelayShowEffect()
    {
        if (!isAI)
            Global.gPlayerData.ChangeAdvScore(5, OnAdColse);
    }
    /// <summary>
    /// Overwritten from config each time WaitDie is entered.
    /// </summary>
    float m_fWaitDieTime = 0.5f;
    /// <summary>
    /// Countdown before each fall check while flying; set back to 2 seconds outside Fly.
    /// </summary>
    float m_fCheckDieDeltaTime = 2.0f;

    Vector3 m_vTargetAngle = Vector3.zero;
    public float DriftRotationSpeed = 675f;

    /// <summary>
    /// Forward of the last layer-10 collider touched, negated in EnterFinishState.
    /// </summary>
    Vector3 m_FinishForward = Vector3.zero;

    /// <summary>
    /// Children whose names contain this string receive a tail gas effect.
    /// </summary>
    const string cfg_GuadianName = "texiaoguadian";
    /// <summary>
    /// Seconds left before trails may be shown; set to 0.5 in InitParams.
    /// </summary>
    float curShowTrialEffectTime = 0f;

    Transform m_BillBoardTrans;

    #region Guide Page Open
    /// <summary>
    /// During the second guide step, each time the car comes within 12 units of the next auto point
    /// a prompt is shown and the index advances; even indices pass true and odd ones false, so the
    /// prompts alternate. A zero vector from GetNextAutoPoint means no point, and nothing happens.
    /// </summary>
    void JudgeShowGuidePanel()
    {
        if (Global.gPlayerData.iGuideId == GuideEnum.Guide02)
        {
            if (isDie)
                return;
            var nextPoint = RaceMgr.Inst.GetNextAutoPoint(m_GuideSubIndex);
            if (nextPoint == Vector3.zero)
                return;
            var distance = Vector3.Distance(m_Trans.position, nextPoint);
            if (distance <= 12)
            {
                bool bRight = (m_GuideSubIndex % 2 == 0);
                GuideMgr.Second(bRight);
                m_GuideSubIndex++;
            }
        }
    }
    void CloseGuidePanel()
    {
        if (Global.gPlayerData.iGuideId == GuideEnum.Guide02)
        {
            if (UIGuide.instance != null)
            {
                UIGuide.instance.SetPosition(false);
            }
        }
    }
    #endregion

    #region Light

    List<LightDesc> m_LightList = new List<LightDesc>();
    /// <summary>
    /// Searches only while the list is empty: each child named Light_R or Light_L gets a night
    /// light effect wrapped in a LightDesc for EnableLight.
    /// </summary>
    void InitLight()
    {
        if (m_LightList.Count <= 0)
        {
            var childTrans = m_Trans.GetComponentsInChildren<Transform>();
            for (int i = 0; i < childTrans.Length; i++)
            {
                if (childTrans[i].name == "Light_R" || childTrans[i].name == "Light_L")
                {
                    var effObj = ResourceMgr.LoadEffect("light_night").transform;
                    effObj.SetParent(childTrans[i]);
                    effObj.localPosition = Vector3.zero;
                    effObj.localEulerAngles = Vector3.zero;
                    LightDesc tmpLightDesc = new LightDesc();
                    tmpLightDesc.Init(effObj);
                    m_LightList.Add(tmpLightDesc);
                }
            }
        }
    }

    public void EnableLight(bool enable)
    {
        foreach (var item in m_LightList)
        {
            item.EnableLight(enable);
        }
    }

    #endregion

    /// <summary>
    /// Adds drift time until drift_addSpeed_before_time, then adds one ping-pong boost toward
    /// MoveSpeed plus the descriptor's add_speed times the add multiplier, skipped if speed is
    /// already above that. Parking the timer at -10000 keeps it below the threshold for the rest of
    /// the drift until SetDriftParams resets it. With a 0.3 s threshold and 0.02 s frames it fires
    /// on about the 16th frame.
    /// </summary>
    private void CheckToDriftAddSpeed(float fDeltaTime)
    {
        if (m_fDriftCurTime >= drift_addSpeed_before_time)
        {
            var speed = MoveSpeed + m_Desc.add_speed * m_BuffSpeedAddParam;
            if (CurMoveSpeed <= speed)
                m_Buff.AddBuff(CarBuffType.PingPongSpeed, drift_addSpeed_start_time, MoveSpeed, speed, drift_addSpeed_keep_time);
            m_fDriftCurTime = -10000;
        }
        else
        {
            m_fDriftCurTime += fDeltaTime;
        }
    }

    Vector4 _ShadowPlane = new Vector4(0f, 1f, 0f, 0.1f);
    Vector4 _ShadowFadeParams = new Vector4(0f, 1.5f, 0.7f, 0f);

    private void UpdateShader()
    {
    }

    /// <summary>
    /// Race time is kept only in AI mode; a later Init reuses the object and resets it.
    /// </summary>
    private void InitCarRaceTime()
    {
        if (RaceMgr.Inst.isAIMode)
        {
            if (m_CarRaceTime == null)
            {
                m_CarRaceTime = new CarRaceTime();
                m_CarRaceTime.Init();
            }
            else
            {
                m_CarRaceTime.Reset();
            }
        }
    }


    /// <summary>
    /// The player car in AI mode gets a head info object; RecycleCarHeadInfo returns it under the
    /// same conditions.
    /// </summary>
    public void InitPlayerMark()
    {
        if (!isAI)
        {
            if (RaceMgr.Inst.isAIMode)
            {
                BillBoardTrans = CarHeadInfoMgr.GetInstance().LoadHeadInfoObj("CarHeadInfo", transform);
            }
        }
    }

    private void RecycleCarHeadInfo()
    {
        if (!isAI)
        {
            if (RaceMgr.Inst.isAIMode)
            {
                CarHeadInfoMgr.GetInstance().RecycleCarHeadInfo(BillBoardTrans);
            }
        }
    }

    #endregion
}
