/*
 * Moves the scene's "Camera" object. In the run state it follows the target car from behind and
 * above every LateUpdate; the UI state puts it back where the scene had it. The sky colour is the
 * background colour of the cameras under that object, set at once or tweened over 3 seconds like
 * the weather's other colours.
 */
using DG.Tweening;
using UnityEngine;

public class CameraMgr : MonoBehaviour
{
    public static CameraMgr Inst;

    private const string cfg_CameraName = "Camera";
    // Offset from the car in the car's own frame: 8 behind and 4 above.
    private Vector3 vFollowOffset = new Vector3(0, 4f, -8f);

    private Transform m_CameraTrans;
    private Camera[] m_Cameras = new Camera[0];
    private Vector3 m_UIPos;
    private Quaternion m_UIRot;
    private CarControl m_Target;
    private bool m_IsRun;
    private Vector4 m_SkyColor;
    private Tween m_SkyTween;

    public Color CurSkyColor { get { return m_SkyColor; } }

    void Awake()
    {
        Inst = this;
        GameObject go = GameObject.Find(cfg_CameraName);
        if (go != null)
        {
            m_CameraTrans = go.transform;
            m_UIPos = m_CameraTrans.position;
            m_UIRot = m_CameraTrans.rotation;
            m_Cameras = go.GetComponentsInChildren<Camera>(true);
            if (m_Cameras.Length > 0)
                m_SkyColor = m_Cameras[0].backgroundColor;
        }
    }

    public void SetTarget(CarControl target)
    {
        m_Target = target;
    }

    public void ChangeRunState()
    {
        m_IsRun = true;
    }

    public void ChangeUIState()
    {
        m_IsRun = false;
        if (m_CameraTrans != null)
        {
            m_CameraTrans.position = m_UIPos;
            m_CameraTrans.rotation = m_UIRot;
        }
    }

    public void SetSkyColor(Color c, bool isTween)
    {
        if (m_SkyTween != null)
            m_SkyTween.Kill();
        m_SkyTween = null;
        if (isTween)
        {
            m_SkyTween = DOTween.To(() => m_SkyColor, v => m_SkyColor = v, (Vector4)c, 3f).SetEase(Ease.Linear).OnUpdate(ApplySkyColor);
        }
        else
        {
            m_SkyColor = c;
            ApplySkyColor();
        }
    }

    void ApplySkyColor()
    {
        foreach (Camera cam in m_Cameras)
        {
            if (cam != null)
                cam.backgroundColor = m_SkyColor;
        }
    }

    void LateUpdate()
    {
        if (!m_IsRun || m_Target == null || m_CameraTrans == null)
            return;
        Transform t = m_Target.transform;
        m_CameraTrans.position = t.position + t.rotation * vFollowOffset;
        m_CameraTrans.rotation = Quaternion.LookRotation(t.position - m_CameraTrans.position);
    }
}
