/*
 * Hosts the car shop scroll list, which is sized once in Awake to the car table count and filled
 * with ShopItem rows. The list is redrawn when the view is enabled and on the "RefreshShopCarList"
 * and "RefreshOwnMoneyText" events. Those events are subscribed in OnEnable and removed in
 * OnDisable. Enabling the view also scrolls the list to a chosen car.
 */
using Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIShopCarListView : MonoBehaviour {

    VerticalScrollMove _UiList;
    /// <summary>
    /// The ScrollView child is found on first access and then cached.
    /// </summary>
    public VerticalScrollMove UiList {
        get {
            if (_UiList == null)
            {
                _UiList = transform.Find("ScrollView").GetComponent<VerticalScrollMove>();
            }
            return _UiList;
        }
    }

    void Awake() {
        int count = TableMgr.GetInstance().GetCarDescList().Count;
        UiList.InitListData<ShopItem>(count);
    }


    void RefreshShopCarList() {
        refresh();       
    }

    /// <summary>
    /// The loop stops at the free bonus car when it is available, using the same test that shows
    /// ShopItem's video button. Otherwise setCarId ends as the last car ID in the Diamond state. A
    /// free car is scrolled to index ID - 1. A diamond car with an ID above 5 is scrolled to index
    /// ID - 4, so ID 9 gives index 5. If no car qualifies, or the ID is 5 or less, the position is
    /// left unchanged.
    /// </summary>
    void RefreshListPosition() {
        int count = TableMgr.GetInstance().GetCarDescList().Count;      
        var carDescList = TableMgr.GetInstance().GetCarDescList();
        var freeTime = Global.gPlayerData.fFreeGetCarTime;
        CarDesc maxcarData = TableMgr.GetInstance().GetCarDesc(Global.gPlayerData.iMaxLockedCarId);

        int setCarId = 0;

        bool isFree = false;
        for (int i = 0; i < count; i++) {
            var carDesc = carDescList[i];
            if (freeTime == 0 && maxcarData.bonusCar_level != -1 && carDesc.ID == maxcarData.bonusCar_level)
            {
                setCarId = carDesc.ID;
                isFree = true;
                break;
            }

            if (ShopMgr.GetInstance().isShopUnLock(carDesc.ID) == ShopLockEnum.Diamond) {
                setCarId = carDesc.ID;             
            }
        }

        if (isFree)
        {
            UiList.setPosition(setCarId - 1, true);
        }
        else
        {
            if (setCarId > 5) {
                UiList.setPosition(setCarId - 4, true);
            }
        }
        
    }

	void OnEnable () {
        refresh();
        RefreshListPosition();
        EventManager.Add("RefreshShopCarList", RefreshShopCarList);
        EventManager.Add<decimal, decimal>("RefreshOwnMoneyText", RefreshOwnMoneyText);
    }

    /// <summary>
    /// Both amounts are ignored. The redraw lets each row's buy button follow the new balance.
    /// </summary>
    void RefreshOwnMoneyText(decimal arg1, decimal arg2)
    {
        refresh();
    }

    void OnDisable () {
        EventManager.Remove("RefreshShopCarList", RefreshShopCarList);
        EventManager.Remove<decimal, decimal>("RefreshOwnMoneyText", RefreshOwnMoneyText);
    }

    void refresh() {
        if(UiList != null)
            UiList.Refresh();
    }
}
