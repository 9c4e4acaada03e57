/*
 * Road piece component that stores a type string; its Awake, SetScale and SetTexture have empty
 * bodies.
 */
using UnityEngine;
using DG.Tweening;

public class RoadItem : MonoBehaviour
{
	public string type { get; private set; }
	public RoadItem() { }
	
	public void SetType(string type)
	{
		this.type = type;
	}

	void Awake()
	{
	}

	public void SetScale(float scale)
	{
	}
    public void SetTexture(string Name)
    {
    }
}
