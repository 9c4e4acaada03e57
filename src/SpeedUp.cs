/*
 * Holds a serializable pair of a speed multiplier and a duration.
 */
using System;

[Serializable]
public class SpeedUp
{
	public float durationTime;
	
	public int mult = 1;

	public SpeedUp(int mult,int durationTime)
	{
		this.mult = mult;
		this.durationTime = durationTime;
	}

	/// <summary>
	/// Replaces the multiplier but adds to the duration, so (2, 60) followed by Add(3, 30) gives
	/// mult 3 and duration 90.
	/// </summary>
	public void Add(int mult, int durationTime)
	{
		this.mult = mult;
		this.durationTime += durationTime;
	}

	public void Reset()
	{
		mult = 1;

		durationTime = 0;
	}
}
