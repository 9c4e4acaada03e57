/*
 * A pickup placed along the road. It is a prefab loaded by name, and its children tagged "Player"
 * are the individual items. It moves through Init (hidden), Prepare (shown, waiting for the player
 * car), Working (checked every frame) and Invail (hidden). In Working, items spin. Once the
 * object's base point is no longer ahead of the car, each item within desc.Dis grants a reward by
 * type and shrinks to zero scale. When no remaining item is ahead, the object hides once it is far
 * enough away. Type 2 objects are static and never collect; type 4 objects get trigger colliders
 * and read speed parameters from szParam instead.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SceneObjCoin : MonoBehaviour
{
    private const string cfg_ObjTag = "Player";
    private const float cfg_DisAppearDis = 20.0f;

    private const string cfg_prefabPath = "Prefab/Other/EventItemPrefab/";

    private SceneObjDesc m_desc;
    private List<SceneObjItemDesc> m_ItemList = new List<SceneObjItemDesc>();
    private SceneObjState m_eState;

    
    private CarControl m_PlayerCar;
    private Transform m_CarTrans;
    private Vector3 vBasePos;
    /// <summary>
    /// Number of tagged items collected. It stays 0 for type 4 objects, whose Init builds colliders
    /// instead of filling the list.
    /// </summary>
    private int m_Count;

    decimal m_CoinParam = 1;

    public float AddSpeed;
    public float AddTime;
    public float KeepTime;

    private bool m_bNeedDisappear;

    private Vector3 vCurCarPos;
    private Vector3 vCurCarFwd;

    private Vector3 vOne = Vector3.one;
    private Vector3 vZero = Vector3.zero;

    void Awake()
    {
        InitParam();
    }

    //状态函数
    public bool IsWorking { get { return m_eState == SceneObjState.Working; } }
    public bool IsFree { get { return m_eState == SceneObjState.Invail; } }
    public bool IsPause { get { return m_eState == SceneObjState.Pause; } }

    public SceneObjDesc Desc { get { return m_desc; } }

    public static SceneObjCoin Create(SceneObjDesc desc,Transform parent, Vector3 vStartPos)
    {
        // A missing prefab makes Create return null, so callers must check the result.
        GameObject go = Resources.Load<GameObject>(cfg_prefabPath + desc.Name);
        SceneObjCoin coin = null;

        if (go != null)
        {
            go = Object.Instantiate<GameObject>(go);
            coin = go.AddMissingComponent<SceneObjCoin>();

            go.transform.parent = parent;
            coin.Init(desc, vStartPos);
        }

        return coin;
    }

    public void Init(SceneObjDesc desc, Vector3 vStartPos)
    {
        vBasePos = vStartPos;
        transform.position = vStartPos + desc.RelativePos;
        transform.eulerAngles = desc.RelativeAngle;
        m_desc = desc;
        // On the first Init the tagged children are collected, including inactive ones, with their
        // world positions and local angles. When items already exist, only their positions are
        // refreshed and their stored angles are kept.
        if (!isPhysicObj)
        {
            if (m_Count <= 0)
            {
                Transform[] tfs = GetComponentsInChildren<Transform>(true);
                m_ItemList.Clear();

                foreach (var tf in tfs)
                {
                    if (tf.tag == cfg_ObjTag)
                    {
                        SceneObjItemDesc item = new SceneObjItemDesc();
                        item.Trans = tf;
                        item.vPos = tf.position;
                        item.vAngle = tf.localEulerAngles;

                        m_ItemList.Add(item);
                    }
                }

                m_Count = m_ItemList.Count;
            }
            else
            {
                foreach (var item in m_ItemList)
                {
                    item.RefreshInfo();
                }
            }
        }
        else
        {
            InitCollider();
        }

        // Init hides the object. StartWorking then moves it to Prepare, and only from Init.
        SetState(SceneObjState.Init);
    }
    public void StartWorking()
    {
        if (m_eState == SceneObjState.Init)
        {
            SetState(SceneObjState.Prepare);
        }
    }

    void Update()
    {
        if (!IsCanSimulate)
        {
            return;
        }

        float fDeltaTime = Time.deltaTime;

        switch (m_eState)
        {
            case SceneObjState.Working:
                SimulateWorkingState(fDeltaTime);
                break;

            case SceneObjState.Prepare:
                SimulatePrepareState(fDeltaTime);
                break;

        }
    }

    public void SetState(SceneObjState eState)
    {
        // Setting the current state again does nothing, so each Enter step runs once per actual
        // change.
        if (m_eState == eState)
        {
            return;
        }

        m_eState = eState;
        switch (m_eState)
        {
            case SceneObjState.Init:
                EnableAll(false);
                break;
            case SceneObjState.Prepare:

                // Prepare shows everything; Update then calls InitCar each frame until a player
                // car exists.
                EnterPrepareState();

                break;

            case SceneObjState.Working:
                EnterWorkingState();
                break;

            case SceneObjState.Invail:
                EnterInvailState();
                break;
        }
    }

    private void EnterInvailState()
    {
        EnableAll(false);
    }


    private void EnterPrepareState()
    {
        EnableAll(true);
    }
    private void EnterWorkingState()
    {
        m_bNeedDisappear = false;
        // A non-physics object with no items has nothing to collect and goes straight to Invail.
        if (m_Count <= 0 && !isPhysicObj)
        {
            SetState(SceneObjState.Invail);
        }
    }

    private void TriggetEvent(int index)
    {
        // Types other than 0, 1 and 3 grant nothing, but the effect still appears at the item's
        // position.
        switch (m_desc.Type)
        {
            case 0: AddCoin(); break;  //金币
            case 1: AddDiamond(); break;  //钻石
            case 3: AddAdCoin(); break;  //看广告获得
        }
        SceneObjMgr.GetInstance().CreateEffect(Desc.Type, m_ItemList[index].vPos, 1.0f);
    }

    private void SimulateWorkingState(float fDeltaTime)
    {
        if (RaceMgr.Inst.IsPlaying)
        {
            // Static and physics objects stop here except in endless mode.
            if (isStaticObj || isPhysicObj)
            {
                if (!RaceMgr.Inst.isEndless)
                {
                    return;
                }
            }

            vCurCarPos = m_CarTrans.position;
            vCurCarFwd = m_CarTrans.forward;

            // After every item is behind the car, the object goes away once the last sorted item
            // is 20 or more units off. The check uses squared distances, so it compares against
            // 400. A speed pad has no items to measure and stays.
            if (m_bNeedDisappear && m_Count > 0 && CalcDissqrMagnitude(m_Count - 1) >= cfg_DisAppearDis * cfg_DisAppearDis)
            {
                SetState(SceneObjState.Invail);
                return;
            }

            bool bEnableAll = true;
            
            for (int i = 0; i < m_Count; i++)
            {
                // Items already shrunk to zero scale are skipped and do not hold off the disappear
                // check.
                if (!IsItemEnable(m_ItemList[i].Trans))
                {
                    continue;
                }

                if (!isStaticObj)
                {
                    m_ItemList[i].DoRotation(fDeltaTime);
                }

                // Nothing is collected while the base point is ahead of the car, and such items
                // count as not yet passed.
                if (!IsCanCheck)
                {
                    bEnableAll = false;
                    continue;
                }

                if (!isStaticObj && CalcDissqrMagnitude(i) <= m_desc.Dis * m_desc.Dis)
                {
                    //执行触发事件
                    TriggetEvent(i);
                    EnableItem(false, i);
                    continue;
                }

                // A cosine of -0.2 is about 101.5 degrees, so an item counts as passed only when
                // it lies at least that far behind the car's heading.
                float fCos = CalcCos(i);
                if (fCos >= -0.2f) // -0.2 ~ 1
                {
                    if (bEnableAll)
                        bEnableAll = false;
                }
            }

            if (bEnableAll && !m_bNeedDisappear)
            {
                m_bNeedDisappear = true;
            }
        }
    }

    private float CalcCos(int index)
    {
        Vector3 vDir = (m_ItemList[index].vPos - vCurCarPos).normalized;

        return Vector3.Dot(vDir, vCurCarFwd);
    }

    private bool IsCanCheck
    {
        get
        {
            Vector3 vDir = (vBasePos - vCurCarPos).normalized;
            // A dot product of 0 or less means the base point is beside or behind the car.
            return Vector3.Dot(vDir, vCurCarFwd) <= 0; //判断 奖励点在玩家的后面
        }
    }

    private bool IsCanSimulate
    {
        get
        {
            return m_eState == SceneObjState.Prepare || m_eState == SceneObjState.Working;
        }
    }

    private float CalcDissqrMagnitude(int index)
    {
        return (m_ItemList[index].vPos - vCurCarPos).sqrMagnitude;
    }

    private void SimulatePrepareState(float fDeltaTime)
    {
        if (InitCar())
        {
            SetState(SceneObjState.Working);
        }
    }

    private void EnableItem(bool enable, int index)
    {
        SceneObjItemDesc item = m_ItemList[index];

        if (enable)
        {
            item.Trans.localScale = vOne;
            // Re-enabling also undoes the spin by restoring the stored local angle.
            item.ResetAngle();
        }
        else
        {
            item.Trans.localScale = vZero;
        }

    }

    private void EnableAll(bool enable)
    {
        // Static and physics objects skip per-item scaling; only the whole object is toggled.
        if (!isPhysicObj && !isStaticObj)
        {
            for (int i = 0; i < m_Count; i++)
            {
                EnableItem(enable, i);
            }
        }
        // An inactive GameObject gets no Unity Update calls, so Init and Invail also stop the
        // simulation.
        gameObject.SetActive(enable);
    }

    private bool IsItemEnable(Transform item)
    {
        return item.localScale.x > 0;
    }

    private void InitCollider()
    {
        if (m_Count <= 0)
        {
            Transform[] tfs = GetComponentsInChildren<Transform>(true);

            foreach (Transform tf in tfs)
            {
                if (tf.tag == cfg_ObjTag)
                {
                    MeshFilter mf = tf.transform.GetComponentInChildren<MeshFilter>();

                    if (mf != null)
                    {
                        // Each tagged child gets a trigger BoxCollider on its first MeshFilter
                        // object.
                        BoxCollider collider = mf.gameObject.AddMissingComponent<BoxCollider>();
                        collider.isTrigger = true;
                    }
                }
            }
            InitPhysicsParam();
        }
    }

    private void InitPhysicsParam()
    {        
        string[] strs = m_desc.szParam.Split('|');

        // The fields are filled from the first three '|' separated values, parsed with the
        // invariant culture. A failed parse writes 0 to that field, and the fields after it are
        // not parsed.
        if (strs != null &&
            strs.Length >= 3 &&
            float.TryParse(strs[0], NumberStyles.Float, CultureInfo.InvariantCulture, out AddSpeed) &&
            float.TryParse(strs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out AddTime) &&
            float.TryParse(strs[2], NumberStyles.Float, CultureInfo.InvariantCulture, out KeepTime))
        {
        }
    }

    private bool InitCar()
    {
        m_PlayerCar = CarMgr.GetInstance().PlayerCar;

        if (m_PlayerCar != null)
        {
            m_CarTrans = m_PlayerCar.transform;
            Vector3 vCarPos = m_CarTrans.position;

            //排序位置
            m_ItemList.Sort(delegate(SceneObjItemDesc t1, SceneObjItemDesc t2)
            {
                // Sorts items nearest first by squared distance to the car, so the last index is
                // the farthest item.
                return (int)((t1.vPos - vCarPos).sqrMagnitude - (t2.vPos - vCarPos).sqrMagnitude);
            });

            SetState(SceneObjState.Working);
            return true;
        }
        return false;
    }
    void InitParam()
    {
        // Read once in Awake; a coin Param of -1 multiplies this by CarAllEarnings.
        m_CoinParam = (decimal)Excel_Conf.GetConfigFloatValue(Excel_Conf.sceneobj_CoinParam);
    }


    void AddCoin()
    {
        if (m_desc.Param == -1)
        {
            SceneObjMgr.AddCoin(m_CoinParam * PowerUpMgr.CarAllEarnings);
        }
        else
            SceneObjMgr.AddCoin(m_desc.Param);
    }
    void AddDiamond()
    {
        SceneObjMgr.AddDiamond(m_desc.Param);
    }
    void AddAdCoin()
    {
        SceneObjMgr.AddADCoin(m_desc.Param);
    }

    private bool isStaticObj
    {
        get { return m_desc.Type == 2; }
    }
    private bool isPhysicObj
    {
        get { return m_desc.Type == 4; }
    }

}

public class SceneObjItemDesc
{
    private const float cfg_fRotateSpeed = 180.0f;

    public Vector3 vPos;
    public Vector3 vAngle;
    public Transform Trans;

    public void ResestPos()
    {
        Trans.position = vPos;
    }

    public void ResetAngle()
    {
        Trans.localEulerAngles = vAngle;
    }

    public void RefreshInfo()
    {
        if (Trans != null)
        {
            vPos = Trans.position;
        }
    }

    public void DoRotation(float fDeltaTime)
    {
        // Spins 180 degrees per second about local Z; a 0.02-second frame turns an item 3.6
        // degrees.
        Trans.Rotate(0, 0, cfg_fRotateSpeed * fDeltaTime, Space.Self);
    }
}
