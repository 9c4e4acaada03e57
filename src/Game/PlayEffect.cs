/*
 * Loads an effect object by name, optionally parents it to a followed object, places it and
 * attaches a PlayEffect that times its life. When a positive lifetime is given, Update destroys
 * the object once that time has passed and then runs the stored callback once. A lifetime of zero
 * leaves the effect alive until Release is called.
 */
using System;
using UnityEngine;
namespace Game
{
    /// <summary>
    /// 播放特效挂接脚本.
    /// </summary>
    public class PlayEffect : MonoBehaviour
    {
        float m_fTotalTime = 0.0f;   //累加时长
        float m_fCurTime = 0.0f;     //当前时长
        public Action m_CallBack = null;

        public static PlayEffect PlayGameEffect(string effectName, Vector3 vPos, Vector3 vDir, GameObject FollowObj = null,
                                       float TotalTime = 0f, Action action = null)
        {
            GameObject obj = ResourceMgr.LoadEffect(effectName);
            if (obj != null)
            {
                //设置父节点
                if (FollowObj != null)
                {
                    obj.transform.parent = FollowObj.transform;
                }

                //初始化位置，方向, 尺寸
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = vPos;
                obj.transform.localRotation = Quaternion.identity;
                if (vDir != Vector3.zero)
                {
                    obj.transform.localRotation = Quaternion.LookRotation(vDir);
                }

                PlayEffect playEffect = obj.AddMissingComponent<PlayEffect>();
                playEffect.m_CallBack = action;
                // Init resets the timer and switches the object off and on, so its particle
                // systems restart from the new placement.
                playEffect.Init(TotalTime);
                return playEffect;
            }
            // Null when the effect could not be loaded, so callers must check the result before
            // using it.
            return null;
        }
        public void Init(float TotalTime)
        {
            m_fTotalTime = TotalTime;
            m_fCurTime = 0.0f;
            // 重启ps, 防止ps在setwidth和reinit之前播放, 会报一个错
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
        void Update()
        {
            //累计效果显示时间
            if (m_fTotalTime > 0.0f)
            {
                // The release happens on the first frame where the summed time has reached the
                // lifetime. For example, with 2 s and 0.5 s frames the time reaches 2.0 on the
                // fourth Update, and the fifth Update releases the object.
                if (m_fCurTime < m_fTotalTime)
                {
                    m_fCurTime += Time.deltaTime;
                }
                else
                {
                    m_fCurTime = 0.0f;
                    Release();

                    // Unity defers Destroy to the end of the frame, so the object is still
                    // reachable inside the callback.
                    if (m_CallBack != null)
                    {
                        m_CallBack();
                        m_CallBack = null;
                    }
                }
            }
        }
        void Start()
        {

        }
        void OnDestroy()
        {
        }

        void OnReleaseObj()
        {
            m_fCurTime = m_fTotalTime;
            Release();
        }
        public void Release()
        {
            // An inactive object is not destroyed, so a release only takes effect while the effect
            // is shown.
            if (gameObject.activeSelf)
            {
                GameObject.Destroy(gameObject);
            }
        }

    }
}
