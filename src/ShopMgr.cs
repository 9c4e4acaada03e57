/*
 * Answers shop questions by combining the item and car tables in Game.TableMgr with
 * Global.gPlayerData, through one lazily created shared instance. Item lists for each effect type
 * are built once, sorted by ID and cached in m_ItemTypeDic, and the discount red-point check reads
 * them. Purchase-based lookups copy the player's bought item IDs of one type into the reused
 * itemList and pick the largest ID. The car unlock state and the shop car list both read unlock
 * levels from car descriptors, and the car list is cached after its first build.
 */
using UnityEngine;
using System.Collections.Generic; 
using System;

/// <summary>
/// 商店管理
/// </summary>

public class ShopMgr
{
    /// <summary>
    /// 可购买Item的集合
    /// </summary>
    private List<int> buyItemIDList;
    /// <summary>
    /// 汽车数据
    /// </summary>
    private List<CarDesc> ShopCarList;
    /// <summary>
    /// 已经购买的Item集合
    /// </summary>
    private List<int> itemList;
    /// <summary>
    /// Item按类型检索字典
    /// </summary>
    private Dictionary<int, List<ItemDesc>> m_ItemTypeDic = null;



    /// <summary>
    /// Single shared instance, created on the first GetInstance call and reused afterwards.
    /// </summary>
    private static ShopMgr g_Instance = null;

    
    public static ShopMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new ShopMgr();
        }

        return g_Instance;
    }


    /// <summary>
    /// 是否显示物品红点
    /// </summary>
    /// <returns>true显示红点</returns>
    public bool IsShowDiscountRedPoint()
    {
        // Checks effect types 1 and 2 only; it returns true as soon as one item is not yet bought
        // and nOwnMoney covers its price, e.g. 500 money against a price of 300 with the ID absent
        // from buyItemDic.
        for (int i = 1; i < 3; i++)
        {
            List<ItemDesc> lst = GetItemListByType((ShopItemEffectType)i);

            for (int j = 0; j < lst.Count; j++)
            {
                if (!Global.gPlayerData.buyItemDic.ContainsKey(lst[j].ID) &&
                    Global.gPlayerData.nOwnMoney >= lst[j].price)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 可购买Item的集合
    /// </summary>
    /// <param name="level"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<int> GetItemIDListByLevelAndType(int level, ShopItemEffectType type)
    {
        // buyItemIDList is reused, so the list returned by an earlier call is cleared and refilled
        // here; callers must copy it to keep it.
        if (buyItemIDList == null)
            buyItemIDList = new List<int>();
        else
            buyItemIDList.Clear();

        List<ItemDesc> itemList = Game.TableMgr.GetInstance().GetItemDescList();

        for (int i = 0; i < itemList.Count; i++)
        {
            // Keeps every item at or below the given level whose type matches, in table order.
            if (itemList[i].level <= level)
            {
                if (itemList[i].type == (int)type)
                {
                    buyItemIDList.Add(itemList[i].ID);
                }
            }
        }

        return buyItemIDList;
    }


    /// <summary>
    /// 指定转生次数与类型的Item
    /// </summary>
    /// <param name="level"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetItemIDByLevelAndType(int level, ShopItemEffectType type)
    {
        List<ItemDesc> itemList = Game.TableMgr.GetInstance().GetItemDescList();

        // Returns the first table item whose level equals the given level exactly (not at most)
        // and whose type matches, or -1 if there is none.
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].level == level)
            {
                if (itemList[i].type == (int)type)
                {
                    return itemList[i].ID;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// 是否已解锁购买汽车
    /// </summary>
    /// <param name="carid"></param>
    /// <returns></returns>
    public ShopLockEnum isShopUnLock(int carid)
    {
        // The thresholds come from the descriptor of the player's iMaxLockedCarId, not from
        // carid's own row.
        CarDesc maxLockedCar = Game.TableMgr.GetInstance().GetCarDesc(Global.gPlayerData.iMaxLockedCarId);
        // Gold is checked first: with a gold level of 5 and a diamond level of 8, car 3 gives
        // Coin, car 7 gives Diamond and car 9 gives UnLock.
        if (carid <= maxLockedCar.unlock_buy_gold_level)
        {
            return ShopLockEnum.Coin;
        }

        if (carid <= maxLockedCar.unlock_buy_diamond_level)
        {
            return ShopLockEnum.Diamond;
        }

        return ShopLockEnum.UnLock;
    }

    /// <summary>
    /// 获取金币购买解锁的汽车等级
    /// </summary>
    /// <returns></returns>
    public int getShopLockgunid()
    {
        return Game.TableMgr.GetInstance().GetCarDesc(Global.gPlayerData.iMaxLockedCarId).unlock_buy_gold_level;
    }

    /// <summary>
    /// 汽车购买角标数据
    /// </summary>
    /// <returns></returns>
    public List<CarDesc> GetShopCarList()
    {
        List<CarDesc> tempCarList = Game.TableMgr.GetInstance().GetCarDescList();
        // Built only on the first call; later calls return the cached list even if the car table
        // changes.
        if (ShopCarList == null)
        {
            ShopCarList = new List<CarDesc>();
            int lastGoldLevel = -1;
            for (int i = 0; i < tempCarList.Count; i++)
            {
                // -1 marks that no car has been taken yet; after that, a car is added only when
                // its gold level differs from the last kept one, so gold levels 1,1,2,2,3 keep the
                // cars at indexes 0, 2 and 4.
                if (lastGoldLevel == -1)
                {
                    ShopCarList.Add(tempCarList[i]);
                    lastGoldLevel = tempCarList[i].unlock_buy_gold_level;
                }
                else if (tempCarList[i].unlock_buy_gold_level != lastGoldLevel)
                {
                    lastGoldLevel = tempCarList[i].unlock_buy_gold_level;
                    ShopCarList.Add(tempCarList[i]);
                }
            }
        }

        return ShopCarList;
    }


    /// <summary>
    /// 已购买物品中最高等级的效果值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetOtherShopBuff(ShopItemEffectType type)
    {
        float value = 0;
        // itemList is shared with GetBuyMaxLevelItemByType, so it is cleared before each use.
        if (itemList == null)
            itemList = new List<int>();
        else
            itemList.Clear();

        foreach (var item in Global.gPlayerData.buyItemDic)
        {
            if (Game.TableMgr.GetInstance().GetItemDesc(item.Key).type == (int)type)
            {
                itemList.Add(item.Key);
            }
        }

        if (itemList.Count > 0)
        {
            // After the ascending sort, the last entry is the largest bought ID, which is taken as
            // the highest item of this type.
            itemList.Sort((int a, int b) => a - b);
            value = Game.TableMgr.GetInstance().GetItemDesc(itemList[itemList.Count - 1]).value;
        }

        // Table values are divided by 100: a value of 25 returns 0.25, and with no bought item of
        // this type the result is 0.
        return value / 100;
    }



    /// <summary>
    /// Item按钮类型分类集合
    /// </summary>
    public Dictionary<int, List<ItemDesc>> ItemTypeDic
    {
        get
        {
            // Created on first access, so callers never see null.
            if (m_ItemTypeDic == null)
            {
                m_ItemTypeDic = new Dictionary<int, List<ItemDesc>>();
            }
            return m_ItemTypeDic;
        }
    }

    /// <summary>
    /// 已购买最高转生数的指定类型物品
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetBuyMaxLevelItemByType(ShopItemEffectType type)
    {
        int _itemID = -1;

        if (itemList == null)
            itemList = new List<int>();
        else
            itemList.Clear();

        foreach (var item in Global.gPlayerData.buyItemDic)
        {
            if (Game.TableMgr.GetInstance().GetItemDesc(item.Key).type == (int)type)
            {
                itemList.Add(item.Key);
            }
        }

        // Stays -1 when nothing of this type has been bought; otherwise the largest bought ID is
        // returned.
        if (itemList.Count > 0)
        {
            itemList.Sort((int a, int b) => a - b);
            _itemID = itemList[itemList.Count - 1];
        }

        return _itemID;
    }

    /// <summary>
    /// 获取指定物品分类
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<ItemDesc> GetItemListByType(ShopItemEffectType type)
    {
        // Each type's list is built from the item table once, then served from ItemTypeDic on
        // later calls.
        if (!ItemTypeDic.ContainsKey((int)type))
        {
            List<ItemDesc> itemList = new List<ItemDesc>();
            List<ItemDesc> _itemList = Game.TableMgr.GetInstance().GetItemDescList();
            for (int i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].type == (int)type)
                {
                    itemList.Add(_itemList[i]);
                }
            }
            // Sorted by ascending ID, so callers get items in ID order whatever the table order.
            itemList.Sort((ItemDesc a, ItemDesc b) => { return a.ID - b.ID;});

            ItemTypeDic[(int)type] = itemList;
        }
        return ItemTypeDic[(int)type];
    }



}
