/*
 * Popup page that lists diamond products in a vertical scroll list of DiamondShopItem rows. Awake
 * builds the list and the close button, and each Refresh redraws the rows.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

public class UIDiamondShop : UIPage
{
	private Button m_CloseBtn;

	private VerticalScrollMove _UiList;

	public UIDiamondShop() : base(UIType.PopUp, UIMode.DoTween, UICollider.None)
	{
		uiPath = "UIPrefab/UIDiamondShop";
		alphaBackground = UIAlphaBackground.DoAlpha;
	}

	public override void Awake(GameObject go)
	{
		base.Awake(go);
		m_CloseBtn = RegistBtnAndClick("Content/CloseBtn", OnCloseBtn);
		RegistCompent<Text>("Content/TitleLabel").SetText("diamondShop");
		_UiList = RegistCompent<VerticalScrollMove>("Content/ScrollView");
		
		// The row count is fixed here from the shop list size at Awake time. Rows whose index is
		// past a later, shorter list hide themselves in updateItem.
		_UiList.InitListData<DiamondShopItem>(UIDiamondShopMgr.GetInstance().GetShopList().Count);
	}

	private void OnCloseBtn(string obj)
	{
		PageMgr.ClosePage<UIDiamondShop>();
	}

	//打开页面
	public override void Refresh()
	{
		base.Refresh();
		if (_UiList != null)
		{
			_UiList.Refresh();
		}
	}

	public override void Active()
	{
		base.Active();
	}

	public override void Hide()
	{
		base.Hide();
	}
}
