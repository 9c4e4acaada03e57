/*
 * Renders one row of the item shop, which sells bonus and discount cards, and buys it with coins.
 * updateItem takes a zero-based index into ItemMgr's list and stores the entry in itemData and its
 * curType. It then resets the widgets and sets them for the CanBuy, HaveBuy or UnLock state.
 * onBuyClick uses the itemData from the last updateItem: it spends the coins, counts the purchase,
 * reports it, and raises "RefreshShopOtherList" so the list redraws.
 */
using Excel;
using Game;
using UnityEngine;
using UnityEngine.UI;


public class ShopOtherItem : ItemCell {

    Text descText;
    Text nameText;

    Button shopButton;      //购买按钮
    Text priceText;
    Text lockText;
    Image diamondIconImg;

    Image m_Icon;
    Text m_numTxt;
    Text m_BuyText;

    ItemMgr.BuyTypeEnum curState;//记录商品状态
    ItemMgr.Item itemData;


    /// <summary>
    /// The widgets are found by fixed child paths, and a missing child throws.
    /// </summary>
    public override void Init (GameObject go)
	{
        base.Init(go);

		nameText = transform.Find("name").GetComponent<Text>();
        descText = transform.Find("desc").GetComponent<Text>();
        shopButton = transform.Find("ShopButton").GetComponent<Button>();
        shopButton.onClick.AddListener(() => { onBuyClick(); });
        priceText = transform.Find("ShopButton/priceText").GetComponent<Text>();
        lockText = transform.Find("descText").GetComponent<Text>();
        lockText.SetText("unLock");

        diamondIconImg = transform.Find("ShopButton/DiamondIcon").GetComponent<Image>();

        m_Icon = transform.Find("icon").GetComponent<Image>();
        m_numTxt = transform.Find("num").GetComponent<Text>();
        m_BuyText = transform.Find("buyText").GetComponent<Text>();
        m_BuyText.SetText("buyed");

    }

	/// <summary>
    /// 按购买按钮
    /// </summary>
	void onBuyClick(){
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01);
        // Only coins are checked here, not the item state. The HaveBuy and UnLock states depend on
        // updateItem hiding the button or disabling it.
        if (Global.gPlayerData.JudgeMoneyIsFull(itemData.item.price))
        {
            Global.gPlayerData.ConsumeMoney(itemData.item.price);
            // buyItemDic counts purchases per item ID, starting at 1 on the first buy.
            if (Global.gPlayerData.buyItemDic.ContainsKey(itemData.item.ID))
            {
                Global.gPlayerData.buyItemDic[itemData.item.ID]++;
            }
            else {
                Global.gPlayerData.buyItemDic.Add(itemData.item.ID, 1);
            }

            //埋点
            var itemname = Util.GetTranslationStr(itemData.item.name, itemData.item.level.ToString());
            // type is compared as an int with the ShopItemEffectType values. Add and Discount each
            // send their own analytics, server update and trade log. Any other type only updates
            // the count.
            if (itemData.item.type == (int)ShopItemEffectType.Add)
            {
                ThirdPartEventTool.UnitBuyGainCard(itemData.item.level);
				ServerMgr.GetInstance().SendServerCarAddBuffLevel(itemData.item.ID);
				ThirdPartAppLogEventTool.SendShopTrade("特权商店", "增益卡", itemname, 1, "金币", itemData.item.price.ToString());
			
            }
            else if (itemData.item.type == (int)ShopItemEffectType.Discount)
            {
                ThirdPartEventTool.UnitBuyDiscountCard(itemData.item.level);
				ServerMgr.GetInstance().SendServerCarReducePriceLevel(itemData.item.ID);
				ThirdPartAppLogEventTool.SendShopTrade("特权商店", "打折卡", itemname, 1, "金币", itemData.item.price.ToString());
			
			}

            // The list view listens for this event and redraws every row, which picks up state
            // changes from ItemMgr.
            EventManager.Trigger("RefreshShopOtherList");
        }
        else
        {
            TipsMgr.GetInstance().ShowTips("coinEnough");
        }

    }

    public override void updateItem(int index)
    {
        base.updateItem(index);

        var itemList = ItemMgr.GetInstance().GetItemList();
        itemData = itemList[index];

        nameText.SetText(itemData.item.name, itemData.item.level.ToString());
        descText.SetText(itemData.item.desc, itemData.item.value.ToString());
        m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/" + itemData.item.icon);
        // value is shown as a percentage, so 10 becomes "10%".
        m_numTxt.text = itemData.item.value + "%";

        decimal moneyData = itemData.item.price;
        

        curState = itemData.curType;//计算当前状态


        // Every widget is reset before the switch, so that a redrawn row keeps nothing from its
        // previous state.
        diamondIconImg.gameObject.SetActive(true);
        shopButton.gameObject.SetActive(true);
        shopButton.interactable = true;
        m_BuyText.gameObject.SetActive(false);
        priceText.gameObject.SetActive(true);
        lockText.gameObject.SetActive(false);

        switch (curState)
        {
            case ItemMgr.BuyTypeEnum.CanBuy:
                diamondIconImg.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/money");
                priceText.FormatCoin(moneyData, 2);
                break;
            case ItemMgr.BuyTypeEnum.HaveBuy:
                diamondIconImg.gameObject.SetActive(false);
                m_BuyText.gameObject.SetActive(true);
                priceText.gameObject.SetActive(false);
                shopButton.gameObject.SetActive(false);
                break;

            case ItemMgr.BuyTypeEnum.UnLock:
                diamondIconImg.gameObject.SetActive(false);
                priceText.gameObject.SetActive(false);
                lockText.gameObject.SetActive(true);
                shopButton.interactable = false;
                break;
        }
    }

   
}
