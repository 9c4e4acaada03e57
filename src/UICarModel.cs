/*
 * Drives a paged picker of helper models, where each page (CarModelItems) holds a fixed set of
 * CarModelItem cells. Pages, indicator dots and attribute lines are pooled by cloning hidden
 * templates. Cells raise "ChooseCarModel" and "CarModelVideoClick" through EventManager, and this
 * page answers by updating the preview, the attribute and unlock text, and, for LockState01, the
 * player's used model. A successful rewarded ad reloads the chosen model's data, rebuilds the
 * pages and starts a one-second repeating cooldown on the video button. Active rebuilds and
 * reselects on every show; Hide clears the selection and cancels the timer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Game;

public class UICarModel : UIPage
{
    /// <summary>
    /// 汽车属性
    /// </summary>
    private Text m_AttDescObj;

    /// <summary>
    /// 汽车属性root
    /// </summary>
    private GameObject m_AttDescObjRoot;

    private UICenterOnChild centerOnChild;
    private Button m_CloseBtn;
    private GameObject m_PageGroupRoot;
    private Image m_PageImage;
    private Text m_OpenDescTxt;
    private Image m_LockModelImage;
    private GameObject m_Items;
    private GameObject m_ItemsRoot;
    private Text m_VideoNumTxt;
    private RawImage rawModelImage;
    /// <summary>
    /// One entry per page: index 0 wraps the page already in the prefab, and later entries are
    /// clones made in InitScrollView.
    /// </summary>
    private List<CarModelItems> m_CarModelItemsList;
    /// <summary>
    /// Indicator dots, one per visible page; index 0 is the template image from the prefab.
    /// </summary>
    private List<Image> m_PageImageList;
    /// <summary>
    /// 汽车属性列表
    /// </summary>
    private List<Text> m_AttDescTxtList;

    /// <summary>
    /// Page index currently centred in the scroll view; SetPageState lights the dot at this index.
    /// </summary>
    private int m_LastIndex = 0;
    /// <summary>
    /// Id of the selected model; Hide sets it to -1 so the same-id early return in OnChooseCarModel
    /// cannot skip the first selection after reopening.
    /// </summary>
    private int m_CurChooseModelId;
    private CarModelItem m_CurChooseItem;
    /// <summary>
    /// False until the scroll view's first start callback has run; until then centring must wait
    /// for that callback.
    /// </summary>
    private bool m_IsInit = false;
    /// <summary>
    /// Seconds left on the video button cooldown; 0 means no cooldown is running.
    /// </summary>
    private int m_CurVideoBtnTime;
    /// <summary>
    /// Cooldown length in seconds; the default of 2 is replaced from config in registerCompents.
    /// </summary>
    private int m_VideoBtnIntervalMaxTime = 2;
    public UICarModel() : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UICarModel";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }
    public override void Awake(GameObject go)
    {
        base.Awake(go);

        registerCompents();
    }
    private void registerCompents()
    {
        RegistCompent<Text>("Content/titleText").SetText("SelectAssistant");
        RegistCompent<Text>("Content/titleDesc").SetText("ActiveAssistantDesc");
        m_AttDescTxtList = new List<Text>();
        m_AttDescObj = RegistCompent<Text>("Content/attGroup/attDesc");
        // The template line stays hidden and doubles as the first pooled slot, which
        // UpdateChooseCarModelAttribute activates when needed.
        m_AttDescObj.gameObject.SetActive(false);
        m_AttDescTxtList.Add(m_AttDescObj);

        //汽车属性物体
        m_AttDescObjRoot = RegistCompent<Transform>("Content/attGroup").gameObject;


        centerOnChild = RegistCompent<UICenterOnChild>("Content/ScrollView");
        centerOnChild.dragEndCallback = OnDragEnd;
        m_CloseBtn = RegistBtnAndClick("Content/btnClose", OnClose);
        m_PageImageList = new List<Image>();
        m_PageGroupRoot = RegistCompent<Transform>("Content/pageGroup").gameObject;
        m_PageImage = RegistCompent<Image>("Content/pageGroup/page");
        m_PageImage.gameObject.SetActive(false);
        m_PageImageList.Add(m_PageImage);
        m_CarModelItemsList = new List<CarModelItems>();
        m_Items = RegistCompent<Transform>("Content/ScrollView/Viewport/Content/items").gameObject;
        // Wraps the prefab's existing page so its cells become the first entry of the pool.
        m_CarModelItemsList.Add(new CarModelItems(m_Items.transform));
        m_ItemsRoot = RegistCompent<Transform>("Content/ScrollView/Viewport/Content").gameObject;
        m_OpenDescTxt = RegistCompent<Text>("Content/openDesc");
        m_LockModelImage = RegistCompent<Image>("Content/LockModelImage");
        rawModelImage = RegistCompent<RawImage>("Content/RawModelImage");
        EventTriggerListener.Get(rawModelImage.gameObject).onClick = OnClickRawModelImage;

        // Subscribed once in Awake; cells trigger these events instead of calling the page
        // directly.
        EventManager.Add<CarModelItem>("ChooseCarModel", OnChooseCarModel);
        EventManager.Add("CarModelVideoClick", OnBtnVideoClick);
        m_VideoBtnIntervalMaxTime = Excel_Conf.GetConfigIntValue(Excel_Conf.Car_Model_video_time);
    }

    private void OnBtnVideoClick()
    {
        // Logs the ad request and then asks for a rewarded ad: RewardResut receives the outcome,
        // and StartLoadCallBack logs the send.
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "获取车模", "车模界面", 0);
        //观看视频领取
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
    }

    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "获取车模", "车模界面", 0);
    }
    private void OnClickRawModelImage(GameObject go)
    {
        CarModelMgr.GetInstance().PlayUIHuDong();
    }
    private void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            // The extra event and the show log are sent only when the stored area type is China.
            if(Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
				ThirdPartEventTool.UnitEvent(ThirdPartEventType.car_model_free_video_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "获取车模", "车模界面", 0);
            }
            if (m_CurChooseItem!=null)
            {
                // Reloads the chosen cell's data by id, so the state check below reads current
                // data rather than the copy cached in the cell.
                m_CurChooseItem.Data = CarModelMgr.GetInstance().GetCarModelDataByID(m_CurChooseItem.Data.info.ID);
                // If the model is now LockState01, the lock overlay and black tint are removed and
                // it becomes the used model.
                if (m_CurChooseItem.Data.state == CarModelLockState.LockState01)
                {
                    m_LockModelImage.gameObject.SetActive(false);
                    rawModelImage.color = Color.white;
                    UpdateChooseItem();
                }
                // Rebuilds every page from CarModelMgr so cell icons and lock markers match the
                // reloaded states.
                InitScrollView();
                StartCoolDown();
                OnChooseCarModel(m_CurChooseItem);
                UpdateOpenDesc(m_CurChooseItem.Data);
            }
        }
        else
        {
            Debugger.Log("观看领取获得车模视频失败");
        }
    }
    private void StartCoolDown()
    {
        // Disables the chosen cell's video button and shows the full count; UpdateCoolDown counts
        // it down from here.
        m_CurVideoBtnTime = m_VideoBtnIntervalMaxTime;
        m_CurChooseItem.VideoBtn.interactable = false;
        m_CurChooseItem.UpdateVideoDisTxt(m_CurVideoBtnTime);

        // Ticks UpdateCoolDown every second under a fixed key; both the zero branch and Hide
        // destroy that same key.
        TimerMgr.Instance.AddTimerRepeat("StartCarModelCoolDown", 1, UpdateCoolDown);
    }
    private void UpdateCoolDown()
    {
        // Example with an interval of 2: the first tick shows 1; the second reaches 0, re-enables
        // the button, destroys the timer and refreshes the unlock text. Any later tick does
        // nothing because of this guard.
        if (m_CurVideoBtnTime > 0)
        {
            m_CurVideoBtnTime--;
            if (m_CurVideoBtnTime <= 0)
            {
                m_CurChooseItem.VideoBtn.interactable = true;
                m_CurChooseItem.ResetVideoBtnState(true);
                m_CurVideoBtnTime = 0;
                TimerMgr.Instance.Destroy("StartCarModelCoolDown");
                UpdateOpenDesc(m_CurChooseItem.Data);
            }
            // At zero this passes 0, which makes the cell clear the countdown and show its video
            // progress text instead.
            m_CurChooseItem.UpdateVideoDisTxt(m_CurVideoBtnTime);
        }
    }
    private void OnChooseCarModel(CarModelItem item)
    {
        // Stored before the id check, so reselecting the same model still updates the cell used by
        // the ad and cooldown callbacks.
        m_CurChooseItem = item;
        if (m_CurChooseModelId == item.Data.info.ID)
        {
            return;
        }
        m_CurChooseModelId = item.Data.info.ID;
        // The preview is first reset to normal; only LockState02 turns the lock image on and tints
        // the raw image black.
        m_LockModelImage.gameObject.SetActive(false);
        rawModelImage.color = Color.white;
        if (item.Data.state == CarModelLockState.LockState01)
        {
            UpdateChooseItem();
        }
        else if (item.Data.state == CarModelLockState.LockState02)
        {
            m_LockModelImage.gameObject.SetActive(true);
            // Passes true here, whereas UpdateChooseItem passes false for LockState01 models.
            CarModelMgr.GetInstance().CreateUICarModel(m_CurChooseModelId, true);
            rawModelImage.color = Color.black;
        }
        UpdateChooseCarModelAttribute();
        // Shrinks the other selectable cells and hides their video buttons, so only the chosen
        // cell stays enlarged.
        CancelChoose();
        UpdateOpenDesc(item.Data);
        // Shows the remaining cooldown on the chosen cell, or its progress text when the cooldown
        // is 0.
        m_CurChooseItem.UpdateVideoDisTxt(m_CurVideoBtnTime);
    }

    private void UpdateChooseItem()
    {
        // Only LockState01 selections reach here, so only those are saved as the player's used
        // model before the manager rebuilds the scene model and the UI preview.
        Global.gPlayerData.CarModelUseId = m_CurChooseModelId;
        CarModelMgr.GetInstance().ShowUICarModel();
        CarModelMgr.GetInstance().CreateCarModel();
        CarModelMgr.GetInstance().CreateUICarModel(m_CurChooseModelId, false);
    }

    private void UpdateOpenDesc(CarModelData data)
    {
        var desc = Game.TableMgr.GetInstance().GetCarModelDesc(m_CurChooseModelId);
        if (data.state == CarModelLockState.LockState02)
        {
            // openCondition picks the format arguments: 7 inserts the player's iAdCoin and 8 the
            // model's VideoNum, each followed by openValue; any other value passes openValue
            // alone.
            if (desc.openCondition == (int)CarModelOpenType.Type07)
            {
                m_OpenDescTxt.SetText(desc.openDesc, Global.gPlayerData.iAdCoin, desc.openValue);
            }
            else if (desc.openCondition == (int)CarModelOpenType.Type08)
            {
                m_OpenDescTxt.SetText(desc.openDesc, data.info.VideoNum, desc.openValue);
            }
            else
            {
                m_OpenDescTxt.SetText(desc.openDesc, desc.openValue);
            }

        }
        else
        {
            // Models in any state other than LockState02 show no unlock text.
            m_OpenDescTxt.text = string.Empty;
        }

    }

    /// <summary>
    /// 更新车模的属性信息
    /// </summary>
    private void UpdateChooseCarModelAttribute()
    {
        CarModelDesc carModelDesc = Game.TableMgr.GetInstance().GetCarModelDesc(m_CurChooseModelId);
        //更新属性描述
        // Hides every pooled line first, then re-enables one per attribute, so lines left over
        // from a model with more attributes, or with any when this one has none, stay hidden.
        for (int i = 0; i < m_AttDescTxtList.Count; i++)
        {
            m_AttDescTxtList[i].gameObject.SetActive(false);
        }
        if (carModelDesc.attDesc != null && carModelDesc.attDesc.Length > 0)
        {
            for (int i = 0; i < carModelDesc.attDesc.Length; i++)
            {
                // Grows the pool when there are more attributes than lines. For example, with one
                // pooled line and three attributes, the lines for indices 1 and 2 are cloned from
                // the template and added.
                if ((i + 1) > m_AttDescTxtList.Count)
                {
                    Text attDescTxt = Object.Instantiate<Text>(m_AttDescObj);
                    Util.SetParent(attDescTxt.gameObject, m_AttDescObjRoot);
                    attDescTxt.gameObject.SetActive(true);
                    attDescTxt.SetText(carModelDesc.attDesc[i], carModelDesc.attValue[i]);
                    m_AttDescTxtList.Add(attDescTxt);
                }
                else
                {
                    m_AttDescTxtList[i].gameObject.SetActive(true);
                    m_AttDescTxtList[i].SetText(carModelDesc.attDesc[i], carModelDesc.attValue[i]);
                }
            }
        }
    }

    #region 按钮点击事件
    private void OnDragEnd()
    {
        // The click sound plays on every drag end, even when the centred page did not change.
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false, 1f);
        int index = centerOnChild.GetCurrentPageIndex();
        // Same page as before, so the dots are left as they are.
        if (m_LastIndex == index)
            return;
        m_LastIndex = index;
        SetPageState();
        Debugger.Log("OnDragEnd  index={0}", index);
    }

    private void SetPageState()
    {
        //index设置为亮色
        ResetPageState();
        // Every dot is first set dark, and then only the dot at m_LastIndex is lit.
        m_PageImageList[m_LastIndex].sprite = ResourceMgr.LoadSprite("UIAtlas/CarModel/whitepoint");
    }

    private void ResetPageState()
    {
        for (int i = 0; i < m_PageImageList.Count; i++)
        {
            m_PageImageList[i].sprite = ResourceMgr.LoadSprite("UIAtlas/CarModel/blackpoint");
        }
    }

    private void OnClose(string obj)
    {
        PageMgr.ClosePage<UICarModel>();
    }
    #endregion
    #region 界面显示
    public override void Refresh()
    {
        base.Refresh();
    }
    public override void Active()
    {
        base.Active();
        CarModelMgr.GetInstance().ShowUICarModel();
        // Starts from page 0; InitChooseCarModel may then move it to the page that holds the used
        // model.
        m_LastIndex = 0;
        InitScrollView();
        InitChooseCarModel();
        // On the first show the scroll view may not have started yet, so centring and dot lighting
        // are deferred to its start callback; later shows apply them directly.
        if (!m_IsInit)
        {
            centerOnChild.startCallback = () =>
            {
                centerOnChild.SetCurrentPageIndex(m_LastIndex);
                SetPageState();
                m_IsInit = true;
            };
        }
        else
        {
            centerOnChild.SetCurrentPageIndex(m_LastIndex);
            SetPageState();
        }
    }
    /// <summary>
    /// 初始化已选择的车模
    /// </summary>
    private void InitChooseCarModel()
    {
        int id = Global.gPlayerData.CarModelUseId;
        // An id of 0 means no model is stored, so the first cell of the first page is selected
        // instead.
        if (id == 0)
        {
            if (m_CarModelItemsList != null && m_CarModelItemsList.Count > 0)
            {
                m_CarModelItemsList[0].ItemList[0].Choose();
            }
            return;
        }
        if (m_CarModelItemsList != null && m_CarModelItemsList.Count > 0)
        {
            for (int i = 0; i < m_CarModelItemsList.Count; i++)
            {
                for (int j = 0; j < m_CarModelItemsList[i].ItemList.Count; j++)
                {
                    CarModelItem item = m_CarModelItemsList[i].ItemList[j];
                    // Only selectable cells whose id matches count; the page index of the match
                    // becomes m_LastIndex so the scroll view centres that page.
                    if (item.Data != null && item.Data.state != CarModelLockState.LockState03 && item.Data.info.ID == id)
                    {
                        m_LastIndex = i;
                        item.Choose();
                        break;
                    }
                }
            }
        }

    }
    /// <summary>
    /// 取消选择
    /// </summary>
    private void CancelChoose()
    {
        if (m_CarModelItemsList != null && m_CarModelItemsList.Count > 0)
        {
            for (int i = 0; i < m_CarModelItemsList.Count; i++)
            {
                for (int j = 0; j < m_CarModelItemsList[i].ItemList.Count; j++)
                {
                    CarModelItem item = m_CarModelItemsList[i].ItemList[j];
                    // LockState03 cells are skipped here, as Choose never enlarges them.
                    if (item.Data != null && item.Data.state != CarModelLockState.LockState03 && item.Data.info.ID != m_CurChooseModelId)
                    {
                        item.CancelChoose();
                    }
                }
            }
        }

    }
    private void InitScrollView()
    {
        // Hides all pooled pages and dots, then shows or clones one of each per entry in
        // GetCarModelUIData, so extras from a longer earlier list stay hidden.
        var list = CarModelMgr.GetInstance().GetCarModelUIData;
        for (int i = 0; i < m_CarModelItemsList.Count; i++)
        {
            m_CarModelItemsList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_PageImageList.Count; i++)
        {
            m_PageImageList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < list.Count; i++)
        {
            // Example: with one pooled page and three data lists, index 0 reuses the prefab page,
            // while indices 1 and 2 clone m_Items and build their cells from the clone's children.
            if ((i + 1) > m_CarModelItemsList.Count)
            {
                GameObject items = Object.Instantiate<GameObject>(m_Items);
                Util.SetParent(items, m_ItemsRoot);
                CarModelItems carModelItems = new CarModelItems(items.transform);
                carModelItems.UpdateData(list[i]);
                m_CarModelItemsList.Add(carModelItems);
            }
            else
            {
                m_CarModelItemsList[i].gameObject.SetActive(true);
                m_CarModelItemsList[i].UpdateData(list[i]);
            }

            if ((i + 1) > m_PageImageList.Count)
            {
                Image page = Object.Instantiate<Image>(m_PageImage);
                page.gameObject.SetActive(true);
                Util.SetParent(page.gameObject, m_PageGroupRoot);
                m_PageImageList.Add(page);
            }
            else
            {
                m_PageImageList[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 重置视频倒计时按钮
    /// </summary>
    private void ResetAllVideoBtnState()
    {
        // Re-enables every cell's video button; Hide calls this so that a cooldown cut short
        // cannot leave a button disabled.
        for (int i = 0; i < m_CarModelItemsList.Count; i++)
        {
            var itemList = m_CarModelItemsList[i].ItemList;
            for (int j = 0; j < itemList.Count; j++)
            {
                itemList[j].ResetVideoBtnState(true);
            }
        }
    }
    public override void Hide()
    {
        base.Hide();
        CarModelMgr.GetInstance().HideUICarModel();
        //恢复当前选择的id
        m_CurChooseModelId = -1;
        // Together with the id reset and the timer destroy below, this makes the next Active start
        // with no cooldown and run a full selection.
        m_CurVideoBtnTime = 0;
        ResetAllVideoBtnState();
        TimerMgr.Instance.Destroy("StartCarModelCoolDown");
    }
    #endregion
}

/// <summary>
/// Wraps one page object and builds a CarModelItem for each of its children.
/// </summary>
public class CarModelItems
{
    public List<CarModelItem> ItemList;
    public GameObject gameObject;
    public CarModelItems(Transform root)
    {
        gameObject = root.gameObject;
        ItemList = new List<CarModelItem>();
        for (int i = 0; i < root.childCount; i++)
        {
            // Children are looked up by the names "0", "1" and so on, so a page with n children
            // needs children named 0 to n-1.
            Transform trans = root.Find(i.ToString());
            CarModelItem item = new CarModelItem(trans);

            ItemList.Add(item);
        }
    }
    public void ChooseIndex(int index)
    {
        ItemList[index].Choose();
    }

    public void UpdateData(List<CarModelData> list)
    {
        // Fills the cells by position, so cell i shows entry i of the list.
        for (int i = 0; i < ItemList.Count; i++)
        {
            ItemList[i].UpdateData(list[i]);
        }
    }
}

/// <summary>
/// A single selectable cell: it shows one CarModelData as an icon, a name and a lock marker, and
/// reports taps through EventManager.
/// </summary>
public class CarModelItem
{
    private Image m_bg;
    private Image m_Icon;
    private Text m_NameTxt;
    private GameObject m_DisObj;

    public CarModelData Data;
    private Button m_VideoBtn;
    private Text m_VideoDisTxt;
    private Transform m_VideoBtnBgTrans;
    private Text m_VideoNumTxt;
    private string cfg_DefaultMPath = "Texture/Other/gray";

    public CarModelItem(Transform root)
    {

        m_bg = root.Find("bg").GetComponent<Image>();
        m_Icon = root.Find("bg/icon").GetComponent<Image>();
        m_NameTxt = root.Find("name").GetComponent<Text>();
        m_DisObj = root.Find("dis").gameObject;
        Button btn = m_bg.GetComponent<Button>();
        m_VideoBtnBgTrans = root.Find("btnVideo/shopIcon");
        m_VideoDisTxt = root.Find("btnVideo/dis").GetComponent<Text>();
        m_VideoDisTxt.text = string.Empty;
        m_VideoNumTxt = root.Find("btnVideo/shopIcon/num").GetComponent<Text>();
        m_VideoBtn = root.Find("btnVideo").GetComponent<Button>();
        // Starts non-interactable; UpdateVideoDisTxt enables it once the countdown reads zero.
        ResetVideoBtnState(false);
        m_VideoBtn.onClick.AddListener(() => { OnBtnVideoClick(m_VideoBtn.gameObject); });
        btn.onClick.AddListener(() => { OnBgClick(m_bg.gameObject); });
    }
    public Button VideoBtn { get { return m_VideoBtn; } }
    private void OnBtnVideoClick(GameObject gameObject)
    {
        EventManager.Trigger("CarModelVideoClick");
    }
    private void OnBgClick(GameObject go)
    {
        Choose();
    }
    public void Choose()
    {
        // LockState03 cells cannot be selected and only log a message; all other cells scale up to
        // 1.2 and notify the page.
        if (this.Data.state != CarModelLockState.LockState03)
        {
            m_bg.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            EventManager.Trigger("ChooseCarModel", this);
            if (Data.state == CarModelLockState.LockState01)
            {
                m_VideoBtn.gameObject.SetActive(false);
            }
            else
            {
                m_VideoBtn.gameObject.SetActive(Game.TableMgr.GetInstance().GetCarModelDesc(Data.info.ID).openCondition == (int)CarModelOpenType.Type08);
            }
        }
        else
        {
            Debugger.Log("敬请期待。。。");
        }
    }

    public void CancelChoose()
    {
        // Restores normal scale; together with Choose, this keeps only the selected cell enlarged.
        m_bg.transform.localScale = Vector3.one;
        m_VideoBtn.gameObject.SetActive(false);
    }

    public void ResetVideoBtnState(bool isInteractable)
    {
        m_VideoBtn.interactable = isInteractable;
    }

    public void UpdateData(CarModelData data)
    {
        this.Data = data;
        // Resets the tint and the lock marker first, because cells are reused across data updates.
        m_Icon.color = Color.white;
        m_DisObj.SetActive(false);

        if (data.state == CarModelLockState.LockState01)
        {
            m_VideoBtn.gameObject.SetActive(false);
            var carModel = Game.TableMgr.GetInstance().GetCarModelDesc(data.info.ID);
            m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/CarModel/" + carModel.icon);
            m_NameTxt.SetText(carModel.modelName);
        }
        else if (data.state == CarModelLockState.LockState02)
        {
            var carModel = Game.TableMgr.GetInstance().GetCarModelDesc(data.info.ID);
            // LockState02 cells use the model's shadow icon and show the dis marker.
            m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/CarModel/" + carModel.iconShadow);
            m_NameTxt.SetText(carModel.modelName);
            m_DisObj.SetActive(true);
        }
        else if (data.state == CarModelLockState.LockState03)
        {
            // LockState03 cells use a shared shadow sprite and skip the table lookup.
            m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/CarModel/carmodelshadow");
            m_NameTxt.SetText("ComingSoon");
        }
    }

    internal void UpdateVideoDisTxt(int time)
    {
        m_VideoDisTxt.text = time.ToString();
        // The shop icon shows only when time is at or below zero. At that point the button is
        // enabled and the count text gives way to progress text built from VideoNum and openValue;
        // for example, time 2 shows "2" with the button disabled.
        m_VideoBtnBgTrans.gameObject.SetActive(time <= 0);
        var model = Game.TableMgr.GetInstance().GetCarModelDesc(Data.info.ID);
        if (time <= 0)
        {
            ResetVideoBtnState(true);
            m_VideoDisTxt.text = string.Empty;
            m_VideoNumTxt.SetText("ScheduleDesc", Data.info.VideoNum, model.openValue);
        }
        else
        {
            ResetVideoBtnState(false);
            m_VideoNumTxt.text = string.Empty;
        }

    }
}
