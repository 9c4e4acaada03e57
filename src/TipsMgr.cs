/*
 * Opens the UITips page with a message and its format arguments, and drops the call while
 * IsPlayTween is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TipsMgr  {

    private static TipsMgr g_Instance = null;
    public bool IsPlayTween = false; 
    private List<object> list = new List<object>();
    public static TipsMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new TipsMgr();
        }
        return g_Instance;
    }

	public void ShowTips(string content,params object[] formatStr)
    {
        if (!IsPlayTween)
        {
            // The one list is cleared and refilled on each call: content at index 0, the argument
            // array at index 1.
            list.Clear();
            list.Add(content);
            list.Add(formatStr);
            PageMgr.ShowPage<UITips>(list);
        }
    }
}
