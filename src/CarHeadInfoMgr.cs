/*
 * Lazily builds one manager with a root object at the origin. The first LoadHeadInfoObj call loads
 * a head-info template, parents it under the root and hides it. Each call then spawns a pooled
 * copy of that template, shows it under the root and points its BillBoard at the given transform.
 * RecycleCarHeadInfo returns a copy to the pool keyed by the same template.
 */
using UnityEngine;

public class CarHeadInfoMgr {

	private static CarHeadInfoMgr g_Instance = null;

	private GameObject m_CarHeadInfoObjRoot;
	private GameObject m_CarHeadInfoObj;

	public CarHeadInfoMgr(){

	}

	public static CarHeadInfoMgr GetInstance(){
		if (g_Instance == null) {
			g_Instance = new CarHeadInfoMgr ();
			g_Instance.Init ();
		}

		return g_Instance;
	}

	public Transform LoadHeadInfoObj(string headInfoName, Transform bindTrans){
		// Only the first call's headInfoName is loaded; later calls reuse the cached template
		// whatever name they pass.
		if (null == m_CarHeadInfoObj) {
			m_CarHeadInfoObj = ResourceMgr.LoadCarHeadInfo (headInfoName);
			Util.SetParent (m_CarHeadInfoObj, m_CarHeadInfoObjRoot);
			m_CarHeadInfoObj.SetActive (false);
		}

		Transform headTrans = PoolHelper.Inst.Spawn<Transform>(m_CarHeadInfoObj.transform);
		Util.SetParent (headTrans.gameObject, m_CarHeadInfoObjRoot);
		headTrans.gameObject.SetActive (true);
		BillBoard billBoard = headTrans.GetComponent<BillBoard> ();
		// A freshly added BillBoard is enabled by default, so only a reused one needs enabled set
		// back to true.
		if (null == billBoard) {
			billBoard = headTrans.gameObject.AddComponent<BillBoard> ();
			if (null != billBoard) {
				billBoard.BindTrans = bindTrans;
			}
		} else {
			billBoard.BindTrans = bindTrans;
			billBoard.enabled = true;
		}
		return headTrans;
	}

	public void RecycleCarHeadInfo(Transform trans){
		// The pool key is the template loaded in LoadHeadInfoObj, so at least one load must happen
		// before any recycle.
		PoolHelper.Inst.Recycle<Transform> (m_CarHeadInfoObj.transform, trans);

	}

	private void Init() {
		if (null == m_CarHeadInfoObjRoot) {
			m_CarHeadInfoObjRoot = new GameObject("CarHeadInfoRoot");
			m_CarHeadInfoObjRoot.transform.position = Vector3.zero;
			m_CarHeadInfoObjRoot.transform.eulerAngles = Vector3.zero;
		}
	}
}
