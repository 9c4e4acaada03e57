/*
 * Turns the product dictionary that other code assigns to shopDic into a cached list for the
 * diamond shop, and maps each pay item type to its diamond amount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class UIDiamondShopMgr
{
    private static UIDiamondShopMgr g_Instance = null;
    public Dictionary<PayItemType, Product> shopDic;
    public bool isInitData = false;
    private List<ProductItem> m_ShopList;

    public static UIDiamondShopMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new UIDiamondShopMgr();
        }
        return g_Instance;
    }

    public List<ProductItem> GetShopList()
    {
        // The list is rebuilt while it is null or empty; once it holds items, later changes to
        // shopDic are not picked up.
        if (m_ShopList == null|| m_ShopList.Count==0)
        {
            m_ShopList = new List<ProductItem>();
            if (shopDic == null)
            {
                // With no product dictionary yet, an empty list is returned and the next call
                // tries again.
                return m_ShopList;
            }
            foreach (var item in shopDic)
            {
                // Invail entries are kept out of the shop list.
                if (item.Key != PayItemType.Invail)
                {
                    ProductItem productItem = new ProductItem();
                    productItem.data = item.Value;
                    productItem.type = item.Key;
                    m_ShopList.Add(productItem);
                }
             
            }
        }

        return m_ShopList;

    }

    public int GetDiamondByType(PayItemType type)
    {
        // Each of the six Coin types maps to the number in its name; any other type, such as
        // Invail, yields 0.
        int diamond = 0;
        switch (type)
        {
            case PayItemType.Coin30:
                diamond = 30;
                break;
            case PayItemType.Coin180:
                diamond = 180;
                break;
            case PayItemType.Coin420:
                diamond = 420;
                break;
            case PayItemType.Coin960:
                diamond = 960;
                break;
            case PayItemType.Coin2250:
                diamond = 2250;
                break;
            case PayItemType.Coin5700:
                diamond = 5700;
                break;
            default:
                break;
        }
        return diamond;
    }

    public class ProductItem
    {
        public Product data;
        public PayItemType type;
    }
}
