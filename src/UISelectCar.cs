/*
 * Car picker carousel. On Awake, one selectCarItem is cloned from the template row for each table
 * CarDesc, and OnDragEnd is hooked to the centering scroll view. When the scroll view starts, it
 * centers on the car in use and marks the page ready. Each drag end maps the centered page to a
 * car id, fills the name, level, control and tip texts, enables Select only for an unlocked car
 * that is not already in use, and enlarges the centered child. Select stores the id, fires
 * "SelectCars" and closes the page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISelectCar : UIPage
{
    Text numTxt;
    Text curCarTips;
    Text lockCarTips;
    Text m_LevelText;
    Text m_ControlText;
    Button selectBtn;
    Transform parent;
    GameObject prefabItem;
    GameObject none2;
    UICenterOnChild centerOnChild;
    Transform centerGo;
    /// <summary>
    /// Written by OnDragEnd and read by OnSelectClick, so it always holds the car centered at the
    /// last drag end or activation.
    /// </summary>
    int curCarId;
    /// <summary>
    /// Set once the scroll view's start callback has run; before that, Active skips refreshing the
    /// items.
    /// </summary>
    bool isInit;

    List<selectCarItem> items = new List<selectCarItem>();
    //构造方法
    public UISelectCar() : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UISelectCar";
    }

    public override void Awake(UnityEngine.GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }

    void registerCompents()
    {
        m_LevelText = RegistCompent<Text>("level");
        m_ControlText = RegistCompent<Text>("control");
        ExtendTool.SetText(RegistCompent<Text>("TitleLabel"),"selectCar");
        ExtendTool.SetText(RegistCompent<Text>("desctxt"), "CarGood");
        RegistBtnAndClick("CloseBtn", OnCloseClick);

        numTxt = RegistCompent<Text>("num");
        curCarTips = RegistCompent<Text>("txt");
        ExtendTool.SetText(curCarTips, "curUse");

        lockCarTips = RegistCompent<Text>("txt1");
        ExtendTool.SetText(lockCarTips, "composeLocked");

        ExtendTool.SetText(RegistCompent<Text>("Button1/txt"), "select");


        selectBtn = RegistBtnAndClick("Button1", OnSelectClick);

        prefabItem = transform.Find("panel/ScrollView/Viewport/Content/Item").gameObject;
        none2 = transform.Find("panel/ScrollView/Viewport/Content/none2").gameObject;

        parent = prefabItem.transform.parent;
        centerOnChild = RegistCompent<UICenterOnChild>("panel/ScrollView");
        centerOnChild.dragEndCallback = OnDragEnd;

        List<CarDesc> cds = Game.TableMgr.GetInstance().GetCarDescList();
        for (int i = 0, iMax = cds.Count; i < iMax; i++)
        {
            // Clones are added in table order, and OnDragEnd turns a page index back into an id by
            // adding 1, so the table must list ids 1, 2, 3 and so on.
            GameObject item = GameObject.Instantiate(prefabItem, prefabItem.transform.parent);
            selectCarItem cmp = item.AddComponent<selectCarItem>();
            cmp.Init(cds[i]);
            items.Add(cmp);
        }

        centerOnChild.startCallback = () =>
        {
            // Car ids start at 1 and pages at 0; for example, car 3 centers page 2.
            centerOnChild.SetCurrentPageIndex(Global.gPlayerData.iCurUsedCarId - 1);
            OnDragEnd();
            isInit = true;
        };

        // none2 is moved after all the clones, so it ends up last in the content.
        none2.transform.SetAsLastSibling();
    }

    void OnDragEnd()
    {
        //音效
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false, 1);

        curCarId = centerOnChild.GetCurrentPageIndex() + 1;
        CarDesc cd = Game.TableMgr.GetInstance().GetCarDesc(curCarId);
        ExtendTool.SetText(numTxt, cd.name);

        // A car is locked when its id is above iMaxLockedCarId; for example, with a maximum of 5,
        // car 6 is locked.
        bool isLock = Global.gPlayerData.iMaxLockedCarId < curCarId;
        m_LevelText.text = "Lv." + curCarId;
        ExtendTool.SetText(m_ControlText, "CarOperate", cd.desccontrol);
        curCarTips.gameObject.SetActive(curCarId == Global.gPlayerData.iCurUsedCarId);
        lockCarTips.gameObject.SetActive(isLock);
        selectBtn.interactable = !isLock && curCarId != Global.gPlayerData.iCurUsedCarId;

        // The previously centered child is returned to normal size before the new one is scaled up
        // by 1.5, so only one item is ever enlarged.
        if (centerGo)
        {
            centerGo.localScale = Vector3.one;
        }
        centerGo = centerOnChild.GetCenterChild();
        if (centerGo)
        {
            centerGo.localScale = Vector3.one * 1.5f;
        }
    }

    /// <summary>关闭</summary>
    void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UISelectCar>();
    }

    /// <summary>选择</summary>
    void OnSelectClick(string obj)
    {
        Global.gPlayerData.iCurUsedCarId = curCarId;
        EventManager.Trigger<int>("SelectCars", curCarId);
        PageMgr.ClosePage<UISelectCar>();
    }

    public override void Active()
    {
        base.Active();
        if (isInit)
        {
            // Re-reads lock state, since cars may have been unlocked while the page was hidden.
            foreach (var item in items)
            {
                item.Refresh();
            }
        }
        OnDragEnd();
    }

    public override void Hide()
    {
        base.Hide();
    }
}


/// <summary>
/// One carousel entry: it shows the car's shadow sprite, tinted black with a lock overlay while the
/// car is locked and white otherwise.
/// </summary>
public class selectCarItem : MonoBehaviour
{
    Image icon;
    GameObject lockGo;
    CarDesc data;
    bool isLock;
    public selectCarItem()
    {

    }

    public void Init(CarDesc data)
    {
        this.data = data;

        icon = transform.GetComponent<Image>();
        lockGo = transform.Find("lock").gameObject;
        icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Shadow/shadow_" + data.icon);
        Refresh();
        // Each clone is named after its car id.
        gameObject.name = data.ID.ToString();
        gameObject.SetActive(true);
    }

    public void Refresh()
    {
        // Uses the same rule as UISelectCar: locked when the id is above iMaxLockedCarId.
        isLock = Global.gPlayerData.iMaxLockedCarId < data.ID;
        lockGo.SetActive(isLock);

        if (isLock)
        {
            icon.color = Color.black;
        }
        else
        {
            icon.color = Color.white;
        }
    }
}
