/*
 * Hosts the item shop scroll list of ShopOtherItem rows, sized in Awake from ItemMgr's item count.
 * It redraws the list on enable and on "RefreshShopOtherList" while enabled.
 */
using Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIShopOtherListView : MonoBehaviour {

    VerticalScrollMove _UiList;
    /// <summary>
    /// The OtherScrollView child is found on first access and then cached.
    /// </summary>
    public VerticalScrollMove UiList {
        get {
            if (_UiList == null)
            {
                _UiList = transform.Find("OtherScrollView").GetComponent<VerticalScrollMove>();
            }
            return _UiList;
        }
    }

    void Awake() {
        int count = ItemMgr.GetInstance().GetItemList().Count;
        UiList.InitListData<ShopOtherItem>(count);
    }


    void OnEnable()
    {
        refresh();
        EventManager.Add("RefreshShopOtherList", refresh);
    }

    void OnDisable()
    {
        EventManager.Remove("RefreshShopOtherList", refresh);
    }

    void refresh() {
        UiList.Refresh();
    }
}
