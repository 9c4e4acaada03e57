using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Vertical list on a "ScrollView" object. Cells are copies of the first child of
/// "Viewport/Content" (the template, kept hidden), one per row, stacked downwards by the template
/// height. Dragging moves the content up and down.
/// </summary>
public class VerticalScrollMove : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// True between the begin and the end of a drag.
    /// </summary>
    public bool IsDraging;
    private Transform m_Content;
    private Transform m_Template;
    private float m_ItemHeight;
    private List<ItemCell> m_Cells = new List<ItemCell>();

    /// <summary>
    /// Builds count cells of type T (dropping the earlier ones), calls Init on each and fills them.
    /// </summary>
    public void InitListData<T>(int count) where T : ItemCell
    {
        if (m_Content == null)
        {
            m_Content = transform.Find("Viewport/Content");
            m_Template = m_Content.childCount > 0 ? m_Content.GetChild(0) : m_Content.Find("Item");
            m_Template.gameObject.SetActive(false);
            RectTransform rect = m_Template as RectTransform;
            m_ItemHeight = rect != null ? rect.rect.height : 0;
        }
        for (int i = 0; i < m_Cells.Count; i++)
        {
            if (m_Cells[i] != null)
                Destroy(m_Cells[i].gameObject);
        }
        m_Cells.Clear();
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(m_Template.gameObject, m_Content);
            go.name = i.ToString();
            go.transform.localPosition = new Vector3(0, -i * m_ItemHeight, 0);
            go.SetActive(true);
            T cell = go.GetComponent<T>();
            if (cell == null)
                cell = go.AddComponent<T>();
            cell.Init(go);
            m_Cells.Add(cell);
        }
        Refresh();
    }

    /// <summary>
    /// Calls updateItem(i) on the cell of row i, for every row.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < m_Cells.Count; i++)
        {
            m_Cells[i].updateItem(i);
        }
    }

    /// <summary>
    /// Scrolls so that row index is at the top. The move is immediate either way.
    /// </summary>
    public void setPosition(int index, bool immediately)
    {
        if (m_Content == null)
            return;
        SetContentY(index * m_ItemHeight);
    }

    void SetContentY(float y)
    {
        float max = Mathf.Max(0, (m_Cells.Count - 1) * m_ItemHeight);
        Vector3 pos = m_Content.localPosition;
        m_Content.localPosition = new Vector3(pos.x, Mathf.Clamp(y, 0, max), pos.z);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        IsDraging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_Content != null)
            SetContentY(m_Content.localPosition.y + eventData.delta.y);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        IsDraging = false;
    }
}
