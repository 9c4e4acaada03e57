/*
 * Counts a car's race time. Each frame the caller passes the delta and the car's state to
 * Simulate, which adds the delta only while the car moves, drifts or flies. Die and Finish stop
 * the clock. Reset clears the time and state before a new race.
 */
using UnityEngine;

//记录汽车行驶时间
public class CarRaceTime
{
    //逻辑状态
    public CarState CurCarState
    {
        get;
        set;
    }

    private float m_FinishTime;
    public float FinishTime
    {
        get { return m_FinishTime; }
        set { m_FinishTime = value; }
    }

    public void Init()
    {
    }

    public void Reset()
    {
        m_FinishTime = 0.0f;
        CurCarState = CarState.Invalid;
    }

    // 用于计算比赛时间
    public void Simulate(float fDeltaTime, CarState carState)
    {
        // The state is stored before the switch, so IsFinishRace reflects the last Simulate call.
        CurCarState = carState;
        switch (carState)
        {
            case CarState.Move:
            case CarState.DriftLeft:
            case CarState.DriftRight:
            case CarState.Fly:
                m_FinishTime += fDeltaTime;
                break;
            case CarState.Die:
            {
                break;
            }
            case CarState.Finish:
            {
                break;
            }
        }
    }

    public bool IsFinishRace()
    {
        return (CurCarState == CarState.Finish);
    }
}
