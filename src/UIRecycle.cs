/*
 * Confirmation dialog for recycling a car. Refresh takes the CarItem passed as page data, then
 * shows its table name, "Lv." followed by its GunId, and its icon. Confirming destroys the item's
 * gun, credits the car's sell_gold from the table, fires "DestoryCar" and closes the page. The
 * cancel and close buttons only close the page.
 */
using UnityEngine.UI;

/// <summary>
/// 回收界面
/// </summary>
public class UIRecycle : UIPage
{
    Image m_Icon;
    Text m_LevelText;
    Text m_NameText;
    Button m_EntryBtn;
    Button m_CancelBtn;
    Button m_CloseBtn;

    /// <summary>
    /// Set on each Refresh from the page data; OnEntryClick relies on Refresh having run first.
    /// </summary>
    CarItem item;

    //构造方法
    public UIRecycle() : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIRecycle";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(UnityEngine.GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }

    void registerCompents()
    {
        ExtendTool.SetText(RegistCompent<Text>("Content/TitleLabel"), "AffirmRecycle");
        ExtendTool.SetText(RegistCompent<Text>("Content/DescLabel"), "RecycleHint");

        m_Icon = RegistCompent<Image>("Content/Icon");
        m_NameText = RegistCompent<Text>("Content/Icon/NameLabel");
        m_LevelText = RegistCompent<Text>("Content/Icon/level");

        RegistBtnAndClick("Content/CloseBtn", OnCloseClick);
        RegistBtnAndClick("Content/EntryButton", OnEntryClick);
        RegistBtnAndClick("Content/CancelButton",OnCloseClick);

        ExtendTool.SetText(RegistCompent<Text>("Content/EntryButton/Text"),"Confirm");
        ExtendTool.SetText(RegistCompent<Text>("Content/CancelButton/Text"), "Cancel");
    }

    private void OnEntryClick(string obj)
    {
        // The id is read before DestroyGun, which clears it.
        int sellCarId = item.GunId;
        item.DestroyGun();
        // The refund is looked up by the id captured above, so it is the sell price of the car
        // that was just destroyed.
        Global.gPlayerData.ChangeMoney(Game.TableMgr.GetInstance().GetCarDesc(sellCarId).sell_gold);
        // Listeners subscribe to this exact spelling of the event name.
        EventManager.Trigger("DestoryCar");
        OnCloseClick(null);
    }

    private void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UIRecycle>();
    }


    public override void Refresh()
    {
        base.Refresh();
        item = (CarItem)m_data;
        CarDesc cd = Game.TableMgr.GetInstance().GetCarDesc(item.GunId);
        ExtendTool.SetText(m_NameText, cd.name);
        // The level label uses GunId itself as the level number.
        m_LevelText.text =  "Lv."+item.GunId;
        m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Cars/" + cd.icon);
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
