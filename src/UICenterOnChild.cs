using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Paged horizontal scroll view on a "ScrollView" object. The pages are the active children of
/// "Viewport/Content" in sibling order. A swipe moves one page to the left or right and centres it;
/// dragEndCallback then runs.
/// </summary>
public class UICenterOnChild : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Runs after every drag, once the new page is centred.
    /// </summary>
    public Action dragEndCallback;
    /// <summary>
    /// Runs once in Start, when the pages are in place.
    /// </summary>
    public Action startCallback;
    private int m_CurIndex;
    private float m_DragX;

    void Start()
    {
        // The pages lie side by side, one page width apart, as the prefab's layout places them.
        int i = 0;
        foreach (Transform child in Content)
            if (child.gameObject.activeSelf)
                child.localPosition = new Vector3(i++ * 300f, 0, 0);
        if (startCallback != null)
            startCallback();
    }

    Transform Content
    {
        get { return transform.Find("Viewport/Content"); }
    }

    int PageCount
    {
        get
        {
            int count = 0;
            foreach (Transform child in Content)
            {
                if (child.gameObject.activeSelf)
                    count++;
            }
            return count;
        }
    }

    public int GetCurrentPageIndex()
    {
        return m_CurIndex;
    }

    /// <summary>
    /// The centred page, or null when there are no pages.
    /// </summary>
    public Transform GetCenterChild()
    {
        int i = 0;
        foreach (Transform child in Content)
        {
            if (!child.gameObject.activeSelf)
                continue;
            if (i == m_CurIndex)
                return child;
            i++;
        }
        return null;
    }

    /// <summary>
    /// Centres page index (clamped to the pages there are) by moving the content.
    /// </summary>
    public void SetCurrentPageIndex(int index)
    {
        m_CurIndex = Mathf.Clamp(index, 0, Mathf.Max(0, PageCount - 1));
        Transform page = GetCenterChild();
        if (page != null)
        {
            Transform content = Content;
            Vector3 pos = content.localPosition;
            content.localPosition = new Vector3(-page.localPosition.x, pos.y, pos.z);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_DragX = 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
        m_DragX += eventData.delta.x;
    }

    /// <summary>
    /// A swipe to the left shows the next page, a swipe to the right the previous one.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_DragX < 0)
            SetCurrentPageIndex(m_CurIndex + 1);
        else if (m_DragX > 0)
            SetCurrentPageIndex(m_CurIndex - 1);
        if (dragEndCallback != null)
            dragEndCallback();
    }
}
