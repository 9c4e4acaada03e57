/*
 * Derives shop states for items from the item table and the player's bought-item dictionary,
 * through a lazily created singleton. GetItemList walks the table in the order it is returned,
 * marks each entry as bought, buyable or locked, and sorts the result. GetBuyItemLevelByType
 * reports the level of the owned item with the highest ID of one type. Both read
 * Global.gPlayerData, so it must be loaded first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemMgr
{
    private static ItemMgr g_Instance = null;
    public static ItemMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new ItemMgr();
        }
        return g_Instance;
    }

    public enum BuyTypeEnum
    {
        CanBuy,
        UnLock,
        HaveBuy
    }

    public struct Item
    {
        public BuyTypeEnum curType;
        public ItemDesc item;
    }

    /// <summary>
    /// Picks the largest owned ID of the given type and returns that item's level, or 0 when no
    /// item of that type is owned. For example, owned IDs 101 and 103 of type 1 return the level of
    /// item 103.
    /// </summary>
    public int GetBuyItemLevelByType(int type)
    {
        //获取玩家购买的枪械中最高的等级
        Dictionary<int, int> buyItems = Global.gPlayerData.buyItemDic;
        int itemId = 0;
        foreach (var item in buyItems)
        {
            ItemDesc itemConfig = Game.TableMgr.GetInstance().GetItemDesc(item.Key);
            if (type == itemConfig.type)
            {
                if (item.Key > itemId)
                {
                    itemId = item.Key;
                }
            }
        }
        if (itemId > 0)
        {
            return Game.TableMgr.GetInstance().GetItemDesc(itemId).level;
        }
        return 0;
    }

    public List<Item> GetItemList()
    {
        List<Item> itemList = new List<Item>();
        List<ItemDesc> allItemList = Game.TableMgr.GetInstance().GetItemDescList();
        int lastType = -1;
        // States depend on table order. An item is CanBuy if the item with ID one lower is owned,
        // or if it starts a new run of its type; later items in the same run are UnLock. For
        // example, IDs 101, 102 and 103 of one type, with only 101 owned, become HaveBuy, CanBuy
        // and UnLock.
        for (int i = 0; i < allItemList.Count; i++)
        {
            Item item = new Item();
            item.item = allItemList[i];
            if (Global.gPlayerData.buyItemDic.ContainsKey(allItemList[i].ID))
            {
                item.curType = BuyTypeEnum.HaveBuy;
                lastType = allItemList[i].type;
            }
            else if (Global.gPlayerData.buyItemDic.ContainsKey(allItemList[i].ID - 1))
            {
                item.curType = BuyTypeEnum.CanBuy;
                lastType = allItemList[i].type;
            }
            else if (lastType == -1)
            {
                item.curType = BuyTypeEnum.CanBuy;
                lastType = allItemList[i].type;
            }
            else if (allItemList[i].type != lastType)
            {
                item.curType = BuyTypeEnum.CanBuy;
                lastType = allItemList[i].type;
            }
            else
            {
                item.curType = BuyTypeEnum.UnLock;
            }
            itemList.Add(item);
        }
        // The enum values order the list as CanBuy, then UnLock, then HaveBuy, with ties broken by
        // ascending ID. The example above sorts to 102, 103, 101.
        itemList.Sort((a, b) =>
        {
            if (a.curType == b.curType)
            {
                return a.item.ID - b.item.ID;
            }
            else
            {
                return a.curType - b.curType;
            }
        });
        return itemList;
    }
}
