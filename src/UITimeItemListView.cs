/*
 * Builds the boost-price scroll list in Awake with one TimeItem cell per table entry, then
 * refreshes it on each enable; the cell count stays as it was at Awake.
 */
using Game;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UITimeItemListView : MonoBehaviour
{
    protected VerticalScrollMove _UiList;
    private void Awake()
    {
        _UiList = transform.Find("ScrollView").GetComponent<VerticalScrollMove>();
        _UiList.InitListData<TimeItem>(TableMgr.GetInstance().GetBoostPriceDescList().Count);
    }

    void Start()
    {
       
    }
    private void OnEnable()
    {
        _UiList.Refresh();
    }
}
