/*
 * Frame-rate readout. Each OnUpdate call counts one frame, and about every half second the label
 * shows the clock time, frames per second and milliseconds per frame, coloured by speed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIFps : UIPage
{
    /// <summary>
    /// Set in Awake, so OnUpdate can be reached without holding a page reference.
    /// </summary>
    public static UIFps Instance;
    private float f_UpdateInterval = 0.5f;

    private float f_LastInterval;
    private int i_Frames = 0;

    public float fps = 0;
    string time;
    string htmlColorTag;//html标签，用以保存字符颜色

    private Text label;
    public UIFps() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIFps";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        Instance = this;
        label = RegistCompent<Text>("TitleLabel");
    }

    public void OnUpdate(float ff)
    {
        ++i_Frames;
        float timeNow = Time.realtimeSinceStartup;

        // f_LastInterval starts at zero, so the first window runs from startup.
        if (timeNow > f_LastInterval + f_UpdateInterval)
        {
            time = DateTime.Now.ToLongTimeString(); 
            // Example: 30 frames over 0.6 s gives 50 fps and 20 ms per frame, shown green; below
            // 30 fps is yellow and below 15 fps is red.
            fps = i_Frames / (timeNow - f_LastInterval);
            float ms = 1000.0f / Mathf.Max(fps, 0.00001f);
            if (fps < 15)
            {
                htmlColorTag = "<color=red>";
            }
            else if (fps < 30)
            {
                htmlColorTag = "<color=yellow>";
            }
            else
            {
                htmlColorTag = "<color=#00ff00>";
            }
            label.text = string.Format("{0}" + time + "\nFPS:{1:F2} </color>\n{0}" + "M S:{2:F2}</color>", htmlColorTag, fps, ms);
            i_Frames = 0;
            f_LastInterval = timeNow;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public override void Active()
    {
        base.Active();
    }
    public override void Hide()
    {
        base.Hide();
    }
}
