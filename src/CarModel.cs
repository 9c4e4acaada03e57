/*
 * Runs a showroom car's Animator through a fixed cycle. The car waits ten seconds in Idle, then
 * plays the next of Animation01–03 for the duration given in the current model's table row, then
 * returns to Idle and starts the wait again. PlayHuDong starts one of the two HuDong states and
 * freezes that cycle until the HuDong time runs out. PlayAnimation writes the Animator's "state"
 * integer, and Tick_Animation sets it back to 0 in LateUpdate of the same frame, so each request
 * is raised only briefly. StopAnimation freezes the pose until PlayAnimation runs again.
 */
using UnityEngine;

public struct LightDesc
{
    public Light light;
    public Transform itemLight;
    public Transform itemPos;

    /// <summary>
    /// All three children must exist under Root with these exact names; Find returns null for a
    /// missing one.
    /// </summary>
    public void Init(Transform Root)
    {
        light = Root.Find("Light").GetComponent<Light>();
        itemLight = Root.Find("ItemLight");
        itemPos = Root.Find("ItemPos");
        Root.gameObject.SetActive(true);
    }

    /// <summary>
    /// Turning the light off sets its intensity to 0.01, not zero, and hides ItemPos by scaling it
    /// to zero; only ItemLight is switched with SetActive.
    /// </summary>
    public void EnableLight(bool enable)
    {
        if (enable)
        {
            light.intensity = 3;
            itemPos.localScale = Vector3.one;
        }
        else
        {
            light.intensity = 0.01f;
            itemPos.localScale = Vector3.zero;
        }
        itemLight.gameObject.SetActive(enable);
    }
}

public class CarModel : MonoBehaviour
{
    /// <summary>
    /// These values are the integers written to the Animator's "state" parameter, and Update's
    /// cycle needs Animation01–03 to stay consecutive.
    /// </summary>
    public enum AnimationType
    {
        Idle = 0,
        Animation01 = 1,
        Animation02 = 2,
        Animation03 = 3,
        HuDong = 4,
        HuDong2 = 5
    }

    /// <summary>
    /// Seconds of idle before each special animation, counted down with Time.deltaTime.
    /// </summary>
    const int m_AnimationIntervalTime = 10;

    /// <summary>
    /// Holds the idle countdown, while m_CurAnimationTime holds the running special; if the table
    /// gives a duration of 0, both stay at 0 and the cycle stops.
    /// </summary>
    private float m_CurAnimationIntervalTime = 0.0f;
    private float m_CurAnimationTime = 0.0f;
    private string Str_Action = "state";
    /// <summary>
    /// It starts at 0 (Idle), so the first special played is Animation01.
    /// </summary>
    private int m_CurAnimationType;
    private AnimatorClipInfo[] mClips = null;
    private GameObject m_ShadowObj;
    private float m_HuDongTime = 0;
    private bool m_IsLock = false;

    #region Get Set

    public bool IsLock
    {
        get { return m_IsLock; }
    }

    #endregion

    private Animator m_Animator;

    void Awake()
    {
        m_ShadowObj = transform.Find("touying").gameObject;
        // The first special plays only after a full ten-second wait.
        m_CurAnimationIntervalTime = m_AnimationIntervalTime;
        m_Animator = GetComponent<Animator>();
        PlayAnimation(AnimationType.Idle);
    }

    void Update()
    {
        // While locked, no counter moves; the lock is cleared only inside PlayAnimation, which
        // PlayHuDong reaches when no timer is running.
        if (m_IsLock)
        {
            return;
        }
        float fDeltaTime = Time.deltaTime;

        // While a HuDong runs, the idle and special counters are paused, not reset, so the cycle
        // resumes where it stopped.
        if (m_HuDongTime > 0)
        {
            m_HuDongTime -= fDeltaTime;
            if (m_HuDongTime <= 0)
            {
                m_HuDongTime = 0;
            }
            return;
        }
        if (m_CurAnimationIntervalTime > 0) //站着的倒计时(开始扣除)
        {
            m_CurAnimationIntervalTime -= fDeltaTime;
            if (m_CurAnimationIntervalTime <= 0)
            {
                m_CurAnimationIntervalTime = 0;
                // Trace: 0→1, 1→2, 2→3, then 3→4 is above Animation03 and wraps to 1; the HuDong
                // values never enter this counter.
                m_CurAnimationType++;
                if (m_CurAnimationType > (int)AnimationType.Animation03)
                {
                    m_CurAnimationType = (int)AnimationType.Animation01;
                }
                PlayAnimation((AnimationType)m_CurAnimationType);
                // The timer starts even if PlayAnimation dropped the request, so the cycle keeps
                // its timing.
                m_CurAnimationTime = GetCurAnimationTime(m_CurAnimationType); //动作的时间
            }
        }

        if (m_CurAnimationTime > 0) //播放完动作(重置状态和动作倒计时)
        {
            m_CurAnimationTime -= fDeltaTime;
            if (m_CurAnimationTime <= 0)
            {
                m_CurAnimationTime = 0;
                PlayAnimation(AnimationType.Idle);
                m_CurAnimationIntervalTime = m_AnimationIntervalTime;
            }
        }
    }

    void LateUpdate()
    {
        Tick_Animation();
    }

    float GetCurAnimationTime(int type)
    {
        // The duration comes from CarModelMgr's current model, not this object; Idle or any other
        // type returns 0.
        int id = CarModelMgr.GetInstance().CurModelID;
        CarModelDesc desc = Game.TableMgr.GetInstance().GetCarModelDesc(id);
        float timer = 0;
        switch ((AnimationType)type)
        {
            case AnimationType.Animation01:
            {
                timer = desc.animationTime01;
                break;
            }
            case AnimationType.Animation02:
            {
                timer = desc.animationTime02;
                break;
            }
            case AnimationType.Animation03:
            {
                timer = desc.animationTime03;
                break;
            }
            case AnimationType.HuDong:
            {
                timer = desc.hudong;
                break;
            }
            case AnimationType.HuDong2:
            {
                timer = desc.hudong2;
                break;
            }
        }
        return timer;
    }

    void PlayAnimation(AnimationType type)
    {
        if (m_Animator == null)
        {
            return;
        }

        // Requests made during initialization or a transition are dropped without retry.
        if (!m_Animator.isInitialized || m_Animator.IsInTransition(0))
            return;

        // Clip info is read once and cached; an empty array blocks every later request.
        if(mClips == null)
           mClips = m_Animator.GetCurrentAnimatorClipInfo(0);


        if (mClips == null || mClips.Length == 0)
            return;

        m_IsLock = false;
        m_Animator.speed             = 1f;
        m_ShadowObj.SetActive(true);
        m_Animator.SetInteger(Str_Action,(int)type);
    }

    public void StopAnimation()
    {
        m_Animator.speed = 0;
        m_IsLock         = true;
        m_ShadowObj.SetActive(false);
    }

    public void PlayHuDong()
    {
        // Taps are ignored while a HuDong or a special animation is running.
        if (m_HuDongTime > 0 || m_CurAnimationTime > 0)
        {
            return;
        }
        // Range's upper bound is exclusive for ints, so the +1 lets it return 4 or 5 with equal
        // chance.
        int actionId = Random.Range((int) AnimationType.HuDong, (int) AnimationType.HuDong2 + 1);
        Debugger.Log("actionId={0}", actionId);

        m_HuDongTime = GetCurAnimationTime(actionId);
        PlayAnimation((AnimationType)actionId);
    }

    public void Tick_Animation()
    {
        if (m_Animator == null)
        {
            return;
        }

        if (!m_Animator.isInitialized || m_Animator.IsInTransition(0))
            return;

        if(mClips == null)
            mClips = m_Animator.GetCurrentAnimatorClipInfo(0);
        if (mClips == null || mClips.Length == 0)
            return;

        // Any positive state is written back to 0 under the same guards as PlayAnimation.
        int state = m_Animator.GetInteger(Str_Action);
        if(state > 0)
            m_Animator.SetInteger(Str_Action, 0);
    }
}
