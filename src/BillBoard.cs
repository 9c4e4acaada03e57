/*
 * Every LateUpdate, after Update-time movement has run, this object takes the bound transform's
 * position. Rotation is never changed, and nothing moves until BindTrans is set.
 */
using Game;
using UnityEngine;

public class BillBoard : MonoBehaviour
{
    public Transform BindTrans
    {
        get
        {
            return m_BindTrans;
        }
        set
        {
            m_BindTrans = value;
        }
    }

    Transform m_BindTrans=null;
    Transform m_Transform;

	// Use this for initialization
	void Start () 
    {
        m_Transform = transform;
	}
	
	// Update is called once per frame
	void LateUpdate () 
    {
		if(null != m_Transform && null !=m_BindTrans)
        {
            //import the target's position
            m_Transform.position = m_BindTrans.position;
        }
	}
}
