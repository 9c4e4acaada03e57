/*
 * Screen touch callbacks. A hidden object runs this component, which reads the pointer state
 * every frame: down fires when the button goes down, up when it is released, and click after up
 * on the same release. SetDelegete replaces all three; null leaves a callback off.
 */
using System;
using UnityEngine;

public class TouchTool : MonoBehaviour
{
    private static TouchTool g_Instance;

    private Action m_Click;
    private Action m_Down;
    private Action m_Up;

    public static TouchTool GetInstance()
    {
        if (g_Instance == null)
        {
            GameObject go = new GameObject("TouchTool");
            DontDestroyOnLoad(go);
            g_Instance = go.AddComponent<TouchTool>();
        }
        return g_Instance;
    }

    public void SetDelegete(Action click, Action down = null, Action up = null)
    {
        m_Click = click;
        m_Down = down;
        m_Up = up;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && m_Down != null)
            m_Down();
        if (Input.GetMouseButtonUp(0))
        {
            if (m_Up != null)
                m_Up();
            if (m_Click != null)
                m_Click();
        }
    }
}
