/*
 * A road piece whose collision and trigger callbacks have empty bodies.
 */
using UnityEngine;
using DG.Tweening;

public class RoadFinish : RoadItem
{
	public RoadFinish() { }

	void OnCollisionEnter(Collision collision)
	{
		
	}
	
	void OnTriggerEnter(Collider other)
	{

	}
}
