using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes pages by class. A page is created once (new T()) and kept in allPages under
/// its class name; its object is built on the first show and rebuilt only if it was destroyed.
/// </summary>
public static class PageMgr
{
    public static Dictionary<string, UIPage> allPages = new Dictionary<string, UIPage>();

    /// <summary>
    /// Loads a page prefab by path. UIBind.Bind sets it to Resources.Load; while it is unset
    /// Resources.Load is used directly.
    /// </summary>
    public static Func<string, UnityEngine.Object> delegateSyncLoadUI;

    public static void ShowPage<T>() where T : UIPage, new()
    {
        ShowPage<T>(null);
    }

    /// <summary>
    /// Shows the page with data. Every call, also for a page already shown, sets m_data and
    /// calls Refresh once and then Active, and puts the page on top of its layer.
    /// </summary>
    public static void ShowPage<T>(object data) where T : UIPage, new()
    {
        string name = typeof(T).Name;
        UIPage page;
        if (!allPages.TryGetValue(name, out page))
        {
            page = new T();
            allPages.Add(name, page);
        }
        if (page.gameObject == null)
        {
            GameObject go = UnityEngine.Object.Instantiate(LoadUI(page.uiPath), UIRoot.Instance.GetLayer(page.uiType)) as GameObject;
            go.name = name;
            page.Bind(go);
            page.Awake(go);
        }
        page.transform.SetAsLastSibling();
        page.m_data = data;
        page.Refresh();
        page.Active();
    }

    /// <summary>
    /// Hides the page if it is shown. A page never shown, or already hidden, is left alone.
    /// </summary>
    public static void ClosePage<T>() where T : UIPage
    {
        UIPage page;
        if (allPages.TryGetValue(typeof(T).Name, out page) && page.isActived)
        {
            page.Hide();
            if (page.gameObject != null)
                page.gameObject.SetActive(false);
        }
    }

    internal static UnityEngine.Object LoadUI(string path)
    {
        if (delegateSyncLoadUI != null)
            return delegateSyncLoadUI(path);
        return Resources.Load(path);
    }
}
