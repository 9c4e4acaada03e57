using UnityEngine;

/// <summary>
/// Base of a list cell. VerticalScrollMove adds the cell to a copy of its template, calls Init
/// once and then updateItem with the row index on every refresh.
/// </summary>
public class ItemCell : MonoBehaviour
{
    public virtual void Init(GameObject go)
    {
    }

    public virtual void updateItem(int index)
    {
    }
}
