using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Root object of all pages, made on first use and kept across scene loads. It holds the UI
/// camera, the event system and one layer per UIType (NormalRoot, FixedRoot, PopUpRoot,
/// MaskRoot, in drawing order).
/// </summary>
public class UIRoot : MonoBehaviour
{
    private static UIRoot m_Instance;
    private Transform[] m_Layers;
    private Camera m_UICamera;
    private GameObject m_EventSystemObj;

    public static UIRoot Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("UIRoot", typeof(RectTransform));
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<UIRoot>();
                m_Instance.Init();
            }
            return m_Instance;
        }
    }

    void Init()
    {
        m_UICamera = new GameObject("UICamera").AddComponent<Camera>();
        m_UICamera.transform.SetParent(transform, false);
        m_EventSystemObj = new GameObject("EventSystem");
        m_EventSystemObj.AddComponent<EventSystem>();
        m_EventSystemObj.transform.SetParent(transform, false);
        string[] names = { "NormalRoot", "FixedRoot", "PopUpRoot", "MaskRoot" };
        m_Layers = new Transform[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            m_Layers[i] = new GameObject(names[i], typeof(RectTransform)).transform;
            m_Layers[i].SetParent(transform, false);
        }
    }

    public Transform GetLayer(UIType type)
    {
        return m_Layers[(int)type];
    }

    /// <summary>
    /// Switches UI input off and on (UICountDown turns it off for the race start).
    /// </summary>
    public void EnableEventSystem(bool enable)
    {
        m_EventSystemObj.SetActive(enable);
    }

    public void EnableUICamera(bool enable)
    {
        m_UICamera.enabled = enable;
    }
}
