using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Layer a page is shown in. UIRoot keeps one child per value, in this order, so a later layer
/// draws over an earlier one (Mask is the top).
/// </summary>
public enum UIType
{
    Normal,
    Fixed,
    PopUp,
    Mask,
}

public enum UIMode
{
    DoNothing,
    DoTween,
}

public enum UICollider
{
    None,
}

/// <summary>
/// AddTop puts the coin and diamond bar (UICurrency) over the page. None is the default.
/// </summary>
public enum UITopMode
{
    None,
    AddTop,
}

public enum UIAlphaBackground
{
    None,
    DoAlpha,
}

/// <summary>
/// Base of every page. It is a plain class: PageMgr creates it once, loads the prefab at uiPath
/// under UIRoot and passes the new object to Awake. Each show sets m_data, then calls Refresh and
/// then Active; a close calls Hide.
/// </summary>
public class UIPage
{
    public string uiPath = string.Empty;
    internal UIType uiType;
    public UITopMode topmode;
    public UIAlphaBackground alphaBackground;
    /// <summary>
    /// The argument of the last ShowPage (null for ShowPage without data).
    /// </summary>
    public object m_data;
    public GameObject gameObject;
    public Transform transform;
    private UICurrency m_Currency;

    public UIPage(UIType type, UIMode mode, UICollider collider)
    {
        uiType = type;
    }

    public bool isActived
    {
        get { return gameObject != null && gameObject.activeSelf; }
    }

    public virtual void Awake(GameObject go)
    {
    }

    public virtual void Refresh()
    {
    }

    public virtual void Active()
    {
        gameObject.SetActive(true);
        if (m_Currency != null)
            m_Currency.Active();
    }

    public virtual void Hide()
    {
        if (m_Currency != null)
            m_Currency.Hide();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The coin and diamond bar of an AddTop page; null for the other pages.
    /// </summary>
    public UICurrency GetCurrency()
    {
        return m_Currency;
    }

    /// <summary>
    /// The component T on the child at path, or null when the child is missing.
    /// </summary>
    protected T RegistCompent<T>(string path) where T : Component
    {
        Transform child = transform.Find(path);
        if (child == null)
            return null;
        return child.GetComponent<T>();
    }

    /// <summary>
    /// The Button at path. A click calls onClick with the button's object name (the last part of
    /// path).
    /// </summary>
    protected Button RegistBtnAndClick(string path, Action<string> onClick)
    {
        Button btn = RegistCompent<Button>(path);
        if (btn != null)
        {
            btn.onClick.AddListener(() =>
            {
                if (onClick != null)
                    onClick(btn.gameObject.name);
            });
        }
        return btn;
    }

    /// <summary>
    /// Called by PageMgr once, with the new page object, before Awake.
    /// </summary>
    internal void Bind(GameObject go)
    {
        gameObject = go;
        transform = go.transform;
        if (topmode == UITopMode.AddTop)
            AddTop();
    }

    /// <summary>
    /// Puts the "UIPrefab/UICurrency" bar over the page. The bar stays inactive until its fields are
    /// set, so its OnEnable already finds them. A field the prefab leaves empty is taken from the
    /// child of the same name.
    /// </summary>
    void AddTop()
    {
        GameObject top = UnityEngine.Object.Instantiate(PageMgr.LoadUI("UIPrefab/UICurrency"), transform) as GameObject;
        top.name = "UICurrency";
        top.SetActive(false);
        UICurrency cur = top.GetComponent<UICurrency>();
        if (cur == null)
            cur = top.AddComponent<UICurrency>();
        Transform t = top.transform;
        if (cur.MoneyText == null) cur.MoneyText = t.Find("MoneyText").GetComponent<Text>();
        if (cur.DiamondText == null) cur.DiamondText = t.Find("DiamondText").GetComponent<Text>();
        if (cur.MoneyTrans == null) cur.MoneyTrans = t.Find("MoneyTrans").GetComponent<RectTransform>();
        if (cur.DiamondTrans == null) cur.DiamondTrans = t.Find("DiamondTrans").GetComponent<RectTransform>();
        if (cur.MoneyIconTrans == null) cur.MoneyIconTrans = t.Find("MoneyIconTrans").GetComponent<RectTransform>();
        if (cur.DiamondIconTrans == null) cur.DiamondIconTrans = t.Find("DiamondIconTrans").GetComponent<RectTransform>();
        if (cur.MoneyEffectObj == null) cur.MoneyEffectObj = t.Find("MoneyEffectObj").gameObject;
        t.SetAsLastSibling();
        top.SetActive(true);
        m_Currency = cur;
    }
}
