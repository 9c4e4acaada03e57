/*
 * Runs timed modifiers that change a car's speed or move direction each frame. CarBuff keeps a
 * pool of BuffDesc objects: AddBuff reuses a stopped one or grows the list. For types that cannot
 * be re-added, AddBuff restarts the running buff of that type instead. Simulate passes the
 * caller's speed and direction by reference through every running buff in list order, so stacked
 * buffs compound. A BuffDesc runs until its timer runs out or its speed reaches the target, then
 * becomes free again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarBuff {
    Transform m_Trans;
    /// <summary>
    /// Entries are never removed from this list; a stopped entry is free for reuse.
    /// </summary>
    List<BuffDesc> m_Bufflist = new List<BuffDesc>();

    public CarBuff() {
    }

    public void Init(Transform car) {
        m_Trans = car;
    }

    /// <summary>
    /// AddSpeed and ChangeMoveDir always take a free or new slot, so several can run at once. Any
    /// other type, such as PingPongSpeed, restarts its running instance if there is one. StartParam
    /// and DescParam must box the type that Start unboxes (float or Vector3), or the cast throws.
    /// </summary>
    public void AddBuff(CarBuffType Type, float ChangeTime, object StartParam, object DescParam,object OtherParam = null) {
        BuffDesc _Buff = null;
        if (!isCanReAddBuff(Type)) {
            _Buff = GetRunBuff(Type);
        }
        if (_Buff == null) {
            _Buff = GetFreeBuff();
        }
        _Buff.Start(Type, ChangeTime, m_Trans, StartParam, DescParam, OtherParam);
    }

    /// <summary>
    /// With the default Invail every running buff stops; otherwise only the buffs of the given type
    /// stop.
    /// </summary>
    public void StopBuff(CarBuffType eType = CarBuffType.Invail) {
        foreach (var _Buff in m_Bufflist) {
            if ((eType != CarBuffType.Invail) && (_Buff.eType != eType)) continue;

            if (!_Buff.isInvail) _Buff.Stop();
        }
    }

    public void Simulate(float fDeltaTime, ref float Speed, ref Vector3 MoveDir) {
        foreach (var _Buff in m_Bufflist) {
            if (!_Buff.isInvail) _Buff.Simulate(fDeltaTime, ref Speed, ref MoveDir);
        }
    }
    
    #region
    BuffDesc GetFreeBuff() {
        BuffDesc _Buff = m_Bufflist.Find(p => p.isInvail);
        if (_Buff == null) {
            _Buff = new BuffDesc();
            m_Bufflist.Add(_Buff);
        }

        return _Buff;
    }

    BuffDesc GetRunBuff(CarBuffType eType) {
        return m_Bufflist.Find(p => !p.isInvail && p.eType == eType);
    }

    bool isCanReAddBuff(CarBuffType eType) {
        switch (eType) {
            case CarBuffType.AddSpeed:
            case CarBuffType.ChangeMoveDir:
                return true;
            default:
                return false;
        }
    }
    #endregion
}

/// <summary>
/// One reusable timed modifier: fChangeTime is the time remaining, and fTotalChangeTime is the
/// duration the per-second rates are based on.
/// </summary>
public class BuffDesc {
    public float fChangeTime;
    public CarBuffType eType;

    Vector3 vDescMoveDir = Vector3.zero;
    Vector3 vStartMoveDir = Vector3.zero;
    float fTotalChangeTime;
    float fDescSpeed;
    float fStartSpeed;
    Transform m_Trans;
    bool m_bRunning;
    float fKeepTime;
    int nStage;

    public BuffDesc() {
    }

    public bool isInvail {
        get { return !m_bRunning; }
    }

    /// <summary>
    /// For PingPongSpeed the timer covers ramp up, hold and ramp down: ChangeTime 0.5 with
    /// OtherParam 1 gives fChangeTime 2.0 and fKeepTime 1, starting at stage 1.
    /// </summary>
    public void Start(CarBuffType Type, float ChangeTime, Transform Car, object StartParam, object DescParam,object OtherParam = null) {
        eType = Type;
        fChangeTime = ChangeTime;
        fTotalChangeTime = ChangeTime;
        m_Trans = Car;
        switch (eType) {
            case CarBuffType.AddSpeed:
                fDescSpeed = (float)DescParam;
                fStartSpeed = (float)StartParam;
                break;
            case CarBuffType.ChangeMoveDir:
                vDescMoveDir = (Vector3)DescParam;
                vStartMoveDir = (Vector3)StartParam;
                break;
            case CarBuffType.PingPongSpeed:
                fDescSpeed = (float)DescParam;
                fStartSpeed = (float)StartParam;
                fChangeTime *= 2;
                if (OtherParam != null)
                {
                    fChangeTime += (float)OtherParam;
                }
                fKeepTime = OtherParam != null ? (float)OtherParam : 0.0f;
                nStage = 1;
            break;
        }

        m_bRunning = true;
    }

    public void Stop() {
        m_bRunning = false;
    }

    /// <summary>
    /// The timer is decremented before each step. A buff whose timer is already used up is stopped
    /// on the next call without changing speed or direction. When a PingPongSpeed timer runs out,
    /// speed snaps back to the start value.
    /// </summary>
    public void Simulate(float fDeltaTime, ref float Speed, ref Vector3 MoveDir) {
        if (m_bRunning) {
            if (fChangeTime > 0) {
                fChangeTime -= fDeltaTime;

                switch (eType) {
                    case CarBuffType.AddSpeed:
                        SimulateSpeed(fDeltaTime, ref Speed);
                        break;
                    case CarBuffType.ChangeMoveDir:
                        SimulateDir(fDeltaTime, ref MoveDir);
                        break;
                    case CarBuffType.PingPongSpeed:
                        SimulatePingPongSpeed(fDeltaTime, ref Speed);
                    if (fChangeTime <= 0)
                    {
                        Speed = fStartSpeed;
                    }
                    break;
                }
            } else {
                fChangeTime = 0.0f;
                m_bRunning = false;
            }
        }
    }

    #region  各类Buff计算
    void SimulateSpeed(float fDeltaTime, ref float Speed) {
        // A linear rate, so the whole change takes fTotalChangeTime: from 10 to 20 over 2 s with
        // 0.1 s steps, each step adds 0.5. Once within one step of the target, FinishSpeed sets
        // the target exactly and stops the buff.
        float _AddSpeed = (fDescSpeed - fStartSpeed) / fTotalChangeTime * fDeltaTime;

        if (Mathf.Abs(Speed - fDescSpeed) <= Mathf.Abs(_AddSpeed)) {
            FinishSpeed(ref Speed);
        } else {
            Speed = Speed + _AddSpeed;
        }
    }

    void SimulateDir(float fDeltaTime, ref Vector3 vDir) {
        // The direction moves linearly by the total difference spread over the duration; it is not
        // normalized here and stops changing only when the timer ends.
        vDir = vDir + (vDescMoveDir - vStartMoveDir) / fTotalChangeTime * fDeltaTime;
    }

    void SimulatePingPongSpeed(float fDeltaTime, ref float Speed)
    {
    // Stage 1 ramps up to the target, stage 2 holds it for fKeepTime, and stage 3 ramps back down
    // at the same rate; 0 means done. A zero duration jumps straight to the target or to the start
    // value.
    switch (nStage) {
    //开始加速
        case 1:
        //没有时长直接加速到目标值
            if (fTotalChangeTime <= 0) {
                Speed = fDescSpeed;
                nStage = 2;
            }
            else {
                float _AddSpeed = (fDescSpeed - fStartSpeed) / fTotalChangeTime * fDeltaTime;
                if (Mathf.Abs(Speed - fDescSpeed) <= Mathf.Abs(_AddSpeed)) {
                    Speed = fDescSpeed;
                    nStage = 2;
                }
                else {
                    Speed = Speed + _AddSpeed;
                }
            }
        break;
    //目标速度持续时间不为0
        case 2:

            if (fKeepTime > 0) {
                fKeepTime -= fDeltaTime;
                if (fKeepTime <= 0) nStage = 3;
            }
            else {
                nStage = 3;
            }
        break;
    //减回来
        case 3:
            if (fTotalChangeTime <= 0)
            {
                Speed = fStartSpeed;
                nStage = 0;
            }
            else
            {
                float _AddSpeed = (fStartSpeed - fDescSpeed) / fTotalChangeTime * fDeltaTime;

                if (Mathf.Abs(Speed - fStartSpeed) <= Mathf.Abs(_AddSpeed))
                {
                    Speed = fStartSpeed;
                    m_bRunning = false;
                    nStage = 0;
                }
                else
                {
                    Speed = Speed + _AddSpeed;
                }
            }
        break;
    }
    }

    /// <summary>
    /// Sets the speed to the target and frees the slot.
    /// </summary>
    void FinishSpeed(ref float Speed) {
        Speed = fDescSpeed;
        m_bRunning = false;
    }

    void FinishMoveDir(ref Vector3 dir) {
        dir = vDescMoveDir;
        m_bRunning = false;
    }
    #endregion
}
