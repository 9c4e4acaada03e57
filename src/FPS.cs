/*
 * Debug frame-rate readout: opens the UIFps page and feeds it every frame.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    void Start()
    {
        PageMgr.ShowPage<UIFps>();
    }

    void Update()
    {
        if (UIFps.Instance != null)
            UIFps.Instance.OnUpdate(Time.deltaTime);
    }
}
