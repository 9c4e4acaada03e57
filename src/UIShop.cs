/*
 * Runs the shop page with two tabs, Garage (car list) and Other, that switch between their list
 * views, plus a red dot on the Other tab. Awake stores the instance in a static field, binds the
 * widgets by path and opens on the Garage tab. Refresh and two events recompute the red dot, and
 * those event handlers are registered in Active and removed in Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIShop : UIPage
{
    private Button m_CloseBtn;
    private Button m_ShopTabBtn;
    private Image m_ShopTabMark;
	private Button m_OtherTabBtn;
    private Image m_OtherTabMark;
    private Text m_TitleText;
    private Text m_GarageText;
    private Text m_OtherText;
    /// <summary>
    /// Set to the newest page instance in each Awake.
    /// </summary>
    public static UIShop Inst;
    private GameObject m_CarShopObj;

    private GameObject m_OtherShopObj;


    /// <summary>
    /// 折扣活动红点
    /// </summary>
    private Image m_DiscountRedPoint;
    private UIShopCarListView m_ShopScrollMove;
    private UIShopOtherListView m_OtherScrollMove;
    public UIShop() :
        base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIShop";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        Inst = this;
        registerCompents();
    }

	void registerCompents()
	{
		m_CloseBtn = RegistBtnAndClick("Content/CloseBtn",OnCloseClick);
		m_ShopTabBtn = RegistBtnAndClick("Content/Toggles/Toggle/Background",OnShopTabClick);
		m_ShopTabMark = RegistCompent<Image>("Content/Toggles/Toggle/Background/Checkmark");
		m_OtherTabBtn = RegistBtnAndClick("Content/Toggles/Toggle1/Background",OnOtherTabClick);
		m_OtherTabMark = RegistCompent<Image>("Content/Toggles/Toggle1/Background/Checkmark");
		m_TitleText = RegistCompent<Text>("Content/TitleLabel");

		m_TitleText.SetText("Shop");
		m_GarageText = RegistCompent<Text>("Content/Toggles/Toggle/Label");
		m_GarageText.SetText("Garage");
        m_ShopScrollMove = RegistCompent<UIShopCarListView>("Content/Car");
        m_CarShopObj = m_ShopScrollMove.gameObject;
        m_OtherScrollMove = RegistCompent<UIShopOtherListView>("Content/Other");
        m_OtherShopObj = m_OtherScrollMove.gameObject;
        m_OtherText = RegistCompent<Text>("Content/Toggles/Toggle1/Label");
		m_OtherText.SetText("Other");
        m_DiscountRedPoint = RegistCompent<Image>("Content/Toggles/Toggle1/toggleRedPoint");
        // The starting state shows the Garage mark and car list and hides the Other mark and list.
        m_ShopTabMark.gameObject.SetActive(true);
        m_OtherTabMark.gameObject.SetActive(false);
        m_CarShopObj.SetActive(true);
        m_OtherShopObj.SetActive(false);
    }

    /// <summary>
    /// Ignores the click while the visible Other list is being dragged, so a drag that ends over
    /// the tab does not switch tabs, and also when Garage is already selected.
    /// </summary>
    void OnShopTabClick(string obj)
    {
        if (!m_OtherScrollMove.UiList.IsDraging&&!m_ShopTabMark.gameObject.activeSelf)
        {
            m_ShopTabMark.gameObject.SetActive(true);
            m_OtherTabMark.gameObject.SetActive(false);
            m_CarShopObj.SetActive(true);
            m_OtherShopObj.SetActive(false);
        }
        
    }


    void OnOtherTabClick(string obj)
    {
        // Mirror guard: it checks the car list's drag state, because that list is the one visible
        // while Garage is selected.
        if (!m_ShopScrollMove.UiList.IsDraging && !m_OtherTabMark.gameObject.activeSelf)
        {
            m_ShopTabMark.gameObject.SetActive(false);
            m_OtherTabMark.gameObject.SetActive(true);
            m_CarShopObj.SetActive(false);
            m_OtherShopObj.SetActive(true);
        }
    }


    private void OnCloseClick(string obj)
	{
		PageMgr.ClosePage<UIShop>();
	}

    public override void Refresh()
    {
		base.Refresh();
        RefreshDiscountRedPoint();
	}

    void RefreshDiscountRedPoint()
    {
		// The dot needs both a discount from ShopMgr and login data, so a player who is not logged
		// in never sees it.
		bool isShow = ShopMgr.GetInstance().IsShowDiscountRedPoint() && ServerMgr.GetInstance().LoginData != null;
        m_DiscountRedPoint.gameObject.SetActive(isShow);
    }

    public override void Active()
    {
        base.Active();
		EventManager.Add("RefreshShopOtherList", RefreshDiscountRedPoint);
        // The money event also recomputes the red dot; its two decimal arguments are ignored.
        EventManager.Add<decimal, decimal>("RefreshOwnMoneyText", RefreshOwnMoneyText);
    }

    void RefreshOwnMoneyText(decimal arg1, decimal arg2)
    {
        RefreshDiscountRedPoint();
    }

    public override void Hide()
    {
        // The same method references are removed, so neither event can refresh the dot while the
        // page is hidden.
        base.Hide();
		EventManager.Remove("RefreshShopOtherList", RefreshDiscountRedPoint);
        EventManager.Remove<decimal, decimal>("RefreshOwnMoneyText", RefreshOwnMoneyText);
    }
}
