/*
 * Manages a grid of car parking slots: it builds and lays out the slots, places new cars in random
 * free slots, and keeps a queue of cars waiting for room. InitItem must run first; it creates the
 * drag helper, builds the grid from the player's level, and subscribes to the CreateCar,
 * CreateBoxCar and RefreshCarList events. Queued cars live in Global.gPlayerData.CacheCarDataList,
 * first in first out, and CacheCarDataLength mirrors its count. When a drag ends in a merge,
 * earnings are refreshed and the merge guide moves on.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One queued car: its id, its box type and whether the box is open. It stays in the player's cache
/// list until a slot is placed for it.
/// </summary>
[System.Serializable]
public class CacheCarData
{
    public int carId;
    public CarBoxType BoxType;
    public bool IsOpen;

    public CacheCarData()
    {

    }

    public void Init(int _carId, CarBoxType boxType, bool isOpen = false)
    {
        carId = _carId;
        BoxType = boxType;
        IsOpen = isOpen;
    }
}

public class MergeCarMgr
{
    public delegate CarItem GetGunItemByGameObject(GameObject go);

    public delegate void DragEndCallBack(int n);

    /// <summary>
    /// Slot objects in creation order, where index i is slot i. Relayout reuses these entries
    /// instead of recreating them.
    /// </summary>
    public List<CarItem> _arrayItem;
    private CarItemDrag _itemDrag;
    private Transform gunNodeTrans;
    private Transform _earningTrans;
    public bool IsDraging;

    /// <summary>
    /// 玩家当前格子数
    /// </summary>
    private int CurGunItemCount = 4;
    /// <summary>
    /// RowMax is the slot count assumed when computing horizontal gaps. ColMax is the number of
    /// rows the layout loop runs.
    /// </summary>
    private int RowMax = 4;//横排最大个数
    private int ColMax = 3;//竖排最大个数
    private float TopOffset = 100;
    /// <summary>
    /// Mirrors CacheCarDataList.Count. It is updated by InitCacheCarData, AddCacheCarData and
    /// GetCacheCarData.
    /// </summary>
    public int CacheCarDataLength;

    public void InitCacheCarData()
    {
        if (Global.gPlayerData.CacheCarDataList != null)
        {
            CacheCarDataLength = Global.gPlayerData.CacheCarDataList.Count;
        }
    }

    public void AddCacheCarData(CacheCarData data)
    {
        if (Global.gPlayerData.CacheCarDataList == null)
        {
            Global.gPlayerData.CacheCarDataList = new List<CacheCarData>();
        }
        Global.gPlayerData.CacheCarDataList.Add(data);
        CacheCarDataLength = Global.gPlayerData.CacheCarDataList.Count;
    }

    public CacheCarData GetCacheCarData()
    {
        CacheCarData data = null;
        // The list is expected to exist. Callers get null when it is empty, and removing index 0
        // makes the queue first in first out.
        if (Global.gPlayerData.CacheCarDataList.Count > 0)
        {
            data = Global.gPlayerData.CacheCarDataList[0];
            Global.gPlayerData.CacheCarDataList.RemoveAt(0);
            CacheCarDataLength = Global.gPlayerData.CacheCarDataList.Count;
        }
        return data;
    }

    public void RefreshCacheCarData()
    {
        if (CacheCarDataLength > 0)
        {
            int placeCount = 0;
            // Places as many queued cars as there are empty slots. For example, 5 queued cars and
            // 2 empty slots place 2 cars and leave 3 queued.
            int freeSlots = GetNoHaveCarsLength();
            if (freeSlots > 0)
            {
                placeCount = CacheCarDataLength >= freeSlots ? freeSlots : CacheCarDataLength;
                for (int i = 0; i < placeCount; i++)
                {
                    CreateItem(GetCacheCarData(), null);
                }
            }
        }
    }

    public void SortCarItemList()
    {
        if (_arrayItem != null && _arrayItem.Count > 0)
        {
            for (int i = 0; i < CurGunItemCount; i++)
            {
                if (_arrayItem[i].transform.name == i.ToString())
                {
                    _arrayItem[i].transform.SetSiblingIndex(i);
                }
            }
        }
    }

    public CarItemDrag ItemDrag
    {
        get
        {
            return _itemDrag;
        }
    }

    public List<CarItem> _curArrItem
    {
        get
        {
            return _arrayItem;
        }
    }

    public void ResetDrag()
    {
        for (int i = 0; i < _arrayItem.Count; i++)
        {
            _arrayItem[i].ResetDrag();
        }
    }

    public CarItem IsAllCarDifference()
    {
        // Only runs the check when the number of occupied slots equals GameDefine.CarMaxNum, and
        // then it examines the first CarMaxNum slots.
        CarItem carItemIcon = null;
        int num = GetHaveCarsLength();
        if (num == GameDefine.CarMaxNum)
        {
            bool allDifferent = true;
            // GetRange returns a new list, so sorting it by GunId leaves the order of _arrayItem
            // alone and puts equal IDs next to each other. For example, IDs 3, 1, 2 sort to 1, 2,
            // 3 with no equal neighbours, so the slot with ID 1 is returned; IDs 3, 1, 3 return
            // null.
            var _curArrItemSort = _curArrItem.GetRange(0, GameDefine.CarMaxNum);
            _curArrItemSort.Sort((a, b) =>
            {
                return a.GunId - b.GunId;
            });
            int curId = -1;
            for (int i = 0; i < _curArrItemSort.Count; i++)
            {
                if (curId == -1)
                {
                    curId = _curArrItemSort[i].GunId;
                }
                else
                {
                    if (curId == _curArrItemSort[i].GunId)
                    {
                        allDifferent = false;
                        break;
                    }
                    curId = _curArrItemSort[i].GunId;
                }
            }
            if (allDifferent)
            {
                carItemIcon = _curArrItemSort[0];
            }
            return carItemIcon;
        }
        return carItemIcon;
    }

    /// <summary>
    /// Counts over every slot in the list, not only the first CurGunItemCount. Together with
    /// GetNoHaveCarsLength, the two counts add up to the list size.
    /// </summary>
    public int GetHaveCarsLength()
    {
        int num = 0;
        for (int i = 0; i < _curArrItem.Count; i++)
        {
            if (_curArrItem[i].IsHaveCars)
            {
                num++;
            }
        }
        return num;
    }

    public int GetNoHaveCarsLength()
    {
        int num = 0;
        for (int i = 0; i < _curArrItem.Count; i++)
        {
            if (!_curArrItem[i].IsHaveCars)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// The drag helper uses this to map a hit object, either a slot or its gun icon, to its slot.
    /// It returns null for any other object.
    /// </summary>
    private CarItem GetGunItem(GameObject go)
    {
        CarItem gunItem = null;
        for (int i = 0; i < CurGunItemCount; i++)
        {
            if (_arrayItem[i].gameObject == go || _arrayItem[i].GunIconGameObject == go)
            {
                gunItem = _arrayItem[i];
                break;
            }
        }
        return gunItem;
    }

    public GameObject GetGunItemObjByIndex(int i)
    {
        return _curArrItem[i].gameObject;
    }

    public void InitItem(Transform trans, Transform earningTrans)
    {
        gunNodeTrans = trans;
        _earningTrans = earningTrans;
        // The drag helper is created before the grid because each CarItem is constructed with it.
        _itemDrag = new CarItemDrag(trans.Find("DragIcon") as RectTransform, GetGunItem, onDragEndCallBack);
        _arrayItem = new List<CarItem>();
        CreateCarItemGrid();
        // The two events reach different CreateItem overloads: CreateCar passes a gun id, and
        // CreateBoxCar passes a queued car.
        EventManager.Add<int, System.Action<CarItem>>("CreateCar", CreateItem);
        EventManager.Add<CacheCarData, System.Action<CarItem>>("CreateBoxCar", CreateItem);
        EventManager.Add("RefreshCarList", RefreshCarList);
    }

    private void RefreshCarList()
    {
        // max_plane from the level table sets the slot count. That count is sent to the server,
        // and the grid rebuild then adds any new slots.
        CurGunItemCount = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv).max_plane;
        //发送可用的车位数量给服务器保存
        ServerMgr.GetInstance().SendServerParkingPlace(CurGunItemCount);
        CreateCarItemGrid();
    }

    //创建车位网格
    private void CreateCarItemGrid()
    {
        CurGunItemCount = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv).max_plane;
        RectTransform gunNodeRectTrans = gunNodeTrans as RectTransform;
        GameObject prefab = (GameObject)Resources.Load("UIPrefab/gunItem", typeof(GameObject));
        RectTransform carItemRectTrans = prefab.GetComponent<RectTransform>();

        float gunNodeWidth = gunNodeRectTrans.rect.width;
        float gunNodeHeight = gunNodeRectTrans.rect.height;

        // Splits the width left over after RowMax items into RowMax + 1 equal gaps. For example, a
        // width of 800 with items 150 wide gives (800 - 600) / 5 = 40.
        float RowOffset = (gunNodeWidth - carItemRectTrans.rect.width * RowMax) / (RowMax + 1);

        float ColOffset = -147;

        // lineCount is the number of slots per row. It is 2 by default, or just enough to fit
        // every slot into ColMax rows once there are more than 2 * ColMax slots. For example, 8
        // slots give 8 / 2 = 4 > 3, so each row holds ceil(8 / 3) = 3.
        int lineCount = 2;
        if (((float)CurGunItemCount / lineCount) > ColMax)
        {
            lineCount = Mathf.CeilToInt((float)CurGunItemCount / ColMax);
        }

        Vector2 itempos = Vector2.zero;
        int slotNum = 0;

        int resNum = CurGunItemCount;
        for (int i = 0; i < ColMax; i++)
        {
            // cur is this row's slot count, and resNum keeps the remainder without going below
            // zero. For 8 slots at 3 per row, the rows hold 3, 3 and 2.
            int cur = resNum > lineCount ? lineCount : resNum;
            resNum = (resNum - lineCount) < 0 ? resNum : (resNum - lineCount);

            // half widens each item's share of the row width used for centring, and shorter rows
            // get a larger factor. Counts above 5 keep the value 1.5.
            float half = 1.5f;
            switch (cur)
            {
                case 1:
                    half = 2f;
                    break;
                case 2:
                    half = 1.5f;
                    break;
                case 3:
                    half = 1.3f;
                    break;
                case 4:
                    half = 1.25f;
                    break;
                case 5:
                    half = 1.2f;
                    break;
                default:
                    break;
            }

            // x starts half the estimated row width left of centre, and each slot first steps
            // right by one gap plus one item width. y moves down 147 per row from TopOffset.
            float rowWidth = (carItemRectTrans.rect.width * half) * cur + RowOffset * (cur + 1);
            itempos.x = -rowWidth / 2;
            itempos.y = TopOffset + i * ColOffset;

            for (int j = 0; j < lineCount; j++)
            {
                slotNum++;
                // slotNum is 1-based. Returning here ends both loops as soon as every slot is
                // placed, even partway through a row.
                if (slotNum > CurGunItemCount)
                {
                    return;
                }
                GameObject go = null;

                itempos.x = itempos.x + RowOffset + carItemRectTrans.rect.width;

                // Slots that already exist are only moved, so a rebuild after a level-up keeps the
                // current cars and creates only the new slots.
                if (_arrayItem.Count >= slotNum)
                {
                    go = _arrayItem[slotNum - 1].gameObject;
                    RectTransform goRectTrans = go.transform as RectTransform;
                    goRectTrans.anchoredPosition = itempos;
                    _arrayItem[slotNum - 1].UpdateCenterPos();
                }
                else
                {
                    go = GameObject.Instantiate(prefab, gunNodeTrans);
                    go.name = "gunItem" + (slotNum - 1);
                    go.transform.SetSiblingIndex(slotNum - 1);
                    RectTransform goRectTrans = go.transform as RectTransform;
                    goRectTrans.anchoredPosition = itempos;
                    CarItem carItem = new CarItem(go.transform, _earningTrans, _itemDrag, slotNum - 1);
                    _arrayItem.Add(carItem);
                }
            }
        }
    }

    public void DestroyItem()
    {
    }

    public void CreateItem(CacheCarData carData, System.Action<CarItem> cb)
    {
        RandIndexCreateItem(carData, cb);
    }

    public void CreateItem(int gunid, System.Action<CarItem> cb)
    {
        RandIndexCreateItem(gunid, cb);
    }


    private void RandIndexCreateItem(CacheCarData carData, System.Action<CarItem> cb)
    {
        List<int> freeIndexes = new List<int>();
        int hasLen = 0;
        // Collects the free slots among the first CurGunItemCount, then picks one with
        // Random.Range, whose upper bound is exclusive. For example, free slots 1, 4 and 6 give a
        // roll of 0 to 2, which indexes that list.
        for (int i = 0; i < CurGunItemCount; i++)
        {
            if (_arrayItem[i].isCanCreate)
            {
                hasLen++;
                freeIndexes.Add(i);
            }
        }
        if (hasLen > 0)
        {
            hasLen = Random.Range(0, hasLen);
            CarItem gunItem = _arrayItem[freeIndexes[hasLen]];
            gunItem.ActiveGuns(carData);
            freeIndexes.Clear();
            if (cb != null)
            {
                cb(gunItem);
            }
        }
        else
        {
            // cb may be null in this overload. It receives null when no slot is free.
            if (cb != null)
            {
                cb(null);
            }
        }
    }

    private void RandIndexCreateItem(int gunid, System.Action<CarItem> cb)
    {
        List<int> freeIndexes = new List<int>();
        int hasLen = 0;
        for (int i = 0; i < CurGunItemCount; i++)
        {
            if (_arrayItem[i].isCanCreate)
            {
                hasLen++;
                freeIndexes.Add(i);
            }
        }
        if (hasLen > 0)
        {
            // During Guide03 the first free slot is always used, so placement in that step is
            // fixed rather than random.
            if (Global.gPlayerData.iGuideId == GuideEnum.Guide03)
            {
                hasLen = 0;
            }
            else
            {
                hasLen = Random.Range(0, hasLen);
            }
            CarItem gunItem = _arrayItem[freeIndexes[hasLen]];
            gunItem.ActiveGuns(gunid);
            freeIndexes.Clear();
            // This overload calls cb without a null check, so cb must be non-null.
            cb(gunItem);
            EventManager.Trigger("RefreshEarnings");
        }
        else
        {
            cb(null);
        }
    }

    private void Guide_MergeGun()
    {
        List<GameObject> arrObj = IsHaveSameGunIdItem();
    }

    //合并拖动结束
    private void onDragEndCallBack(int state)
    {
        // State 1 is a merge; other states change nothing here.
        if (state == 1)
        {
            //合并
            EventManager.Trigger("RefreshEarnings");

            // While GuideMgr.Fourth is set, the guide is pointed at another pair of equal cars. If
            // no such pair remains, GuideMgr.EndThridGuide is called.
            if (GuideMgr.Fourth != null)
            {
                List<GameObject> arrObj = IsHaveSameGunIdItem();
                if (arrObj != null)
                {
                    GuideMgr.Fourth(arrObj);
                }
                else
                {
                    GuideMgr.EndThridGuide();
                }
            }
        }
    }

    /// <summary>
    /// 是否有相同的枪
    /// </summary>
    /// <returns></returns>
    public List<GameObject> IsHaveSameGunIdItem()
    {
        // Returns the first pair in list order whose GunId values are equal and positive, as their
        // slot objects, or null if there is none. For example, IDs 0, 2, 5, 2 give the slots at
        // indexes 1 and 3; empty slots with ID 0 never match.
        for (int i = 0; i < _arrayItem.Count; i++)
        {
            if (_arrayItem[i].GunId > 0)
            {
                for (int j = i + 1; j < _arrayItem.Count; j++)
                {
                    if (_arrayItem[j].GunId == _arrayItem[i].GunId)
                    {
                        List<GameObject> arrTmp = new List<GameObject>();
                        arrTmp.Add(_arrayItem[i].gameObject);
                        arrTmp.Add(_arrayItem[j].gameObject);
                        return arrTmp;
                    }
                }
            }
        }
        return null;
    }
}
