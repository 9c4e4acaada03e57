/*
 * Spins a wheel model about its local X axis at a rate derived from the car's speed. Init must run
 * first because it caches the transform that Update rotates. Rotation happens only between
 * StartTurn and StopTurn.
 */
using UnityEngine;

public class CarWheel : MonoBehaviour {

    const float cfg_EachTurnDis = 2f;					//轮子每一圈的圆周长度

    float m_fTurnSpeed = 0f;                                //车轮转速
	bool isTuring = false;						//车轮缓慢转动，用于出生效果

    private Transform m_Trans;
    private CarWheelType eType;

    public void Init(float Speed,CarWheelType _eType)
	{
        eType = _eType;

        // Right wheels and all other wheels start in mirrored orientations, matched by the
        // opposite sign of the turn speed.
        if (eType == CarWheelType.Right)
		{
			this.transform.localRotation = Quaternion.Euler (90, 0, 0);
		}
		else
		{
			this.transform.localRotation = Quaternion.Euler (-90, 180, 0);
		}

        // The rate is in degrees per second: a Speed of 10 gives 180 × 10 × 0.3 = 540 on a right
        // wheel and −540 on any other.
        m_fTurnSpeed = 180f * Speed * (eType == CarWheelType.Right ? 1 : -1) * 0.3f;
        m_Trans = this.transform;
    }

    public void UpdateSpeed(float Speed)
    {
        m_fTurnSpeed = 180f * Speed * (eType == CarWheelType.Right ? 1 : -1) * 0.3f;
    }

    public void StartTurn()					
	{
		isTuring = true;
	}

	public void StopTurn()					
	{
		isTuring = false;
	}

    void Update()
    {
        if (!isTuring)
        {
            return;
        }
        m_Trans.Rotate(m_fTurnSpeed * Time.deltaTime, 0, 0, Space.Self);
    }
}
