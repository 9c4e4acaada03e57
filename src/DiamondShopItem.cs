/*
 * Binds one row of the diamond shop list to a product from UIDiamondShopMgr's shop list.
 * updateItem picks the product by row index and fills in the name and price, and the row's buy
 * button starts a purchase for that product. Init must run before updateItem, because it looks up
 * the text and button children that updateItem writes to.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;


public class DiamondShopItem : ItemCell
{
	private Text nameText;
	private Text promotionNameText;
	private Text priceText;
	private GameObject promotionObj;
	private GameObject hotObj;
	private Button shopButton;

	private UIDiamondShopMgr.ProductItem data;


	public DiamondShopItem()
	{
	}

	public override void Init(GameObject go)
	{
		base.Init(go);
		nameText = transform.Find("name").GetComponent<Text>();
		promotionNameText = transform.Find("PromotionIcon/PromotionName").GetComponent<Text>();
		priceText = transform.Find("ShopButton/priceText").GetComponent<Text>();
		shopButton = transform.Find("ShopButton").GetComponent<Button>();
		promotionObj = transform.Find("PromotionIcon").gameObject;
		// Promotion and hot icons start hidden, and nothing shown here turns them back on.
		promotionObj.SetActive(false);
		hotObj = transform.Find("HotIcon").gameObject;
		hotObj.SetActive(false);
		shopButton.onClick.AddListener(() => { onBuyClick(); });
	}

	private void onBuyClick()
	{
		SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false, 1);
		PageMgr.ShowPage<UIMask>();
		// Buys whichever product the most recent updateItem call bound to this row; the mask page
		// is shown before the purchase starts.
		ThirdPartPay.GetInstance().StartPurchase(data.data);
	}

	public override void updateItem(int index)
	{
		base.updateItem(index);
		var shopList = UIDiamondShopMgr.GetInstance().GetShopList();
		// Rows past the end of the list hide themselves. For example, with 4 products, index 4
		// deactivates the row and leaves data unchanged.
		if (index > shopList.Count - 1)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		this.data = shopList[index];
		nameText.text = "X" + UIDiamondShopMgr.GetInstance().GetDiamondByType(this.data.type);
		priceText.text = (this.data).data.metadata.localizedPriceString;
	}
}
