/*
 * Runs one slot of the merge board and the drag visuals that all slots share. CarItem keeps its
 * car id in Global.gPlayerData.curItemCarId at its index, pays coins on a timer in Update, and
 * holds gift-box cars closed until a click or a countdown opens them. CarItem forwards its icon's
 * pointer events to CarItemDrag, which moves a floating image. On drop, CarItemDrag resolves the
 * target slot through a callback and calls that slot's OnDragEndHit. A merge there runs
 * PlayLevelUpAni, whose completion calls upgradeGuns. MergeCarMgr.IsDraging allows only one drag
 * at a time across all slots.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CarItemDrag
{
    /// <summary>
    /// Each constructor rebuilds this static list, so it only holds the three images of the most
    /// recently created instance.
    /// </summary>
    public static List<GameObject> AllListGame = null;//拖动及合成动画用到的图片对象
    //gameobject
    private GameObject gameObject = null;
    /// <summary>
    /// The object of the RectTransform passed in, which follows the pointer while a car is dragged.
    /// </summary>
    private Image _img;//拖动时图
    /// <summary>
    /// _img2 and _img3 are clones that slide apart and back together during the merge animation.
    /// </summary>
    private Image _img2;//合成动画图
    private Image _img3;//合成动画图
    private RectTransform rectTrans = null;
    /// <summary>
    /// Maps a dropped-on GameObject back to its CarItem.
    /// </summary>
    private MergeCarMgr.GetGunItemByGameObject _getItemFuns = null;//获取汽车的回调
    /// <summary>
    /// Handed to the target slot, which invokes it with 1 when a merge starts and with 0 otherwise.
    /// </summary>
    private MergeCarMgr.DragEndCallBack _cb = null;
    /// <summary>
    /// tween drives the spread-out phase of the merge animation and tween1 drives the closing
    /// phase.
    /// </summary>
    private DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> tween = null;
    private DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> tween1 = null;
    //构造函数


    public CarItemDrag(RectTransform trans, MergeCarMgr.GetGunItemByGameObject funs,MergeCarMgr.DragEndCallBack dragendcb)
    {
        rectTrans = trans;
        gameObject = trans.gameObject;
        _img = gameObject.GetComponent<Image>();
        //合成动画时实例出来的汽车
        GameObject go = GameObject.Instantiate(trans.gameObject);
        go.transform.SetParent(trans.parent);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        go.transform.rotation = Quaternion.identity;
        go.transform.localPosition = trans.localPosition;
        _img2 = go.GetComponent<Image>();
        go.SetActive(false);

        go = GameObject.Instantiate(trans.gameObject);
        go.transform.SetParent(trans.parent);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        go.transform.rotation = Quaternion.identity;
        go.transform.localPosition = trans.localPosition;
        _img3 = go.GetComponent<Image>();
        _img3.gameObject.SetActive(false);

        _getItemFuns = funs;
        _cb = dragendcb;
        // The drag image itself stays hidden until a drag begins.
        gameObject.SetActive(false);

        AllListGame = new List<GameObject>();
        AllListGame.Add(_img.gameObject);
        AllListGame.Add(_img2.gameObject);
        AllListGame.Add(_img3.gameObject);
    }
    /// <summary>
    /// Shows the drag image at the slot icon's world position, using the dragged car's sprite built
    /// from the icon name in the car table.
    /// </summary>
    public void OnBeginDrag(CarItem curDragItem,Vector3 pos)
    {
        _img.gameObject.SetActive(true);
        _img.rectTransform.position = pos;
        _img.sprite = ResourceMgr.LoadSprite("UIAtlas/Cars/" + Game.TableMgr.GetInstance().GetCarDesc(curDragItem.GunId).icon);
    }
    public void OnDrag(CarItem curDragItem,PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
    }
    /// <summary>
    /// Moves the image one last time, hides it, then acts on what the pointer raycast hit. A
    /// different slot takes over through its OnDragEndHit and returns early. The bin sells the car.
    /// An object named ChangeCar fires ChangeCars with the car id.
    /// </summary>
    public void OnEndDrag(CarItem curDragItem,PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
        gameObject.SetActive(false);

        //select item move event
        GameObject targetObj = eventData.pointerCurrentRaycast.gameObject;
        if (targetObj != null)
        {
            // A hit on a slot's icon is redirected to the icon's parent, the slot object, so the
            // tag check and the self-comparison below work on slots.
            if (eventData.pointerCurrentRaycast.gameObject.name == "gun_Icon")
            {
                //射线碰撞到的是gunicon，检测其父节点
                targetObj = eventData.pointerCurrentRaycast.gameObject.transform.parent.gameObject;
            }


            // A drop back onto the dragged slot itself is excluded, so it falls through without
            // changing anything.
            if (targetObj.tag.Equals("GunsItem") && targetObj!=curDragItem.gameObject)
            {
                CarItem item = _getItemFuns(targetObj.gameObject);
                item.OnDragEndHit(curDragItem,_cb);
                return;
            }
            else if (targetObj.tag.Equals("Dustbin") )
            {
                SoundMgr.GetInstance().Play2DSound(AudioType.BuyCar);
                // With only one car owned, the car is not sold and the UIRecycle page opens for it
                // instead.
                if (UIGameMain.Instance.m_MergeCarMgr.GetHaveCarsLength() == 1)//最后一辆车了，无法销毁
                {
                    PageMgr.ShowPage<UIRecycle>(curDragItem);
                }
                else
                {
                    // The id is read before DestroyGun, which sets curgunid to -1 and makes GunId
                    // return 0.
                    int sellCarId = curDragItem.GunId;
                    curDragItem.DestroyGun();
                    Global.gPlayerData.ChangeMoney(Game.TableMgr.GetInstance().GetCarDesc(sellCarId).sell_gold);
                    EventManager.Trigger("DestoryCar");
                }
            }
            // Matched by name rather than tag, and checked even after the bin branch has run.
            if(targetObj.name == "ChangeCar")
            {
                EventManager.Trigger<int>("ChangeCars",curDragItem.GunId);
            }
            
        }
        else
        {
            // With nothing under the pointer the drag ends and the car stays where it was.
            GameDebug.Log("nothing..");
        }
    }
    /// <summary>    
    /// 设置被拖动物体的位置
    /// </summary>
    /// <param name="eventData"></param>
    private void SetDraggedPosition(PointerEventData eventData)
    {
        Vector3 globalMousePos;
        // Converts the pointer's screen point to a world point on rectTrans's plane using the
        // press camera; if conversion fails, the position is left unchanged.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(this.rectTrans, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            this.rectTrans.position = globalMousePos;
        }
    }
    /// <summary>
    /// 汽车合成动画
    /// </summary>
    /// <param name="gunid"></param>
    /// <param name="pos"></param>
    /// <param name="cb"></param>
    public void PlayLevelUpAni(CarItem item,int gunid,RectTransform pos,System.Action<int> cb)
    {
        // pos1 is the merge point: the target slot's local position raised by 26.8 units. Both
        // clones start there.
        Vector2 pos1 = new Vector2(pos.localPosition.x, pos.localPosition.y + 26.8f);
        // Reparenting to the target slot's parent puts the clones in the same local coordinate
        // space as the slot.
        _img2.transform.SetParent(pos.parent);
        _img3.transform.SetParent(pos.parent);

        _img2.rectTransform.localPosition = new Vector2(pos.localPosition.x, pos.localPosition.y + 26.8f);
        _img2.rectTransform.localEulerAngles = new Vector3(0f,1f,0f);
        // The icon comes from gunid, which the caller passes as the level being merged, not the
        // level reached.
        _img2.overrideSprite = ResourceMgr.LoadSprite("UIAtlas/Cars/" + Game.TableMgr.GetInstance().GetCarDesc(gunid).icon);

        _img3.rectTransform.localPosition = new Vector2(pos.localPosition.x, pos.localPosition.y + 26.8f);
        _img3.rectTransform.localEulerAngles = new Vector3(0f, 1f, 0f);
        _img3.overrideSprite = ResourceMgr.LoadSprite("UIAtlas/Cars/" + Game.TableMgr.GetInstance().GetCarDesc(gunid).icon);
        _img2.gameObject.SetActive(true);
        _img3.gameObject.SetActive(true);
        // Until the second tween completes, IsMergeing blocks drags from this slot and drops onto
        // it.
        item.IsMergeing = true;

        // Tweens number from 0 to 200 over 0.15 s. Each update puts _img2 at pos1.x - number and
        // _img3 at pos1.x + number. For example, at number = 100 the copies sit 100 units either
        // side, 200 apart.
        float number = 0f;
        tween = DOTween.To(() => number, x => number = x, 200, 0.15f);
        tween.OnUpdate(new TweenCallback(() => {
            Vector2 temp = pos1;
            temp.x -= number;
            _img2.rectTransform.localPosition = temp;
            temp.x += 2f * number;
            _img3.rectTransform.localPosition = temp;
        }));
        // At full spread, plays the compose effect on the slot, then a second 0.15 s tween closes
        // the copies back onto pos1.
        tween.OnComplete(new TweenCallback(() => {
            //播放特效
            Game.PlayEffect.PlayGameEffect("car_compose", Vector3.zero,
                                                        Vector3.forward,
                                                        item.gameObject
            );
            // Sets number to the spread endpoint so the return tween starts from exactly 200.
            number = 200;
            tween1 = DOTween.To(() => number, x => number = x, 0, 0.15f);
            tween1.OnUpdate(new TweenCallback(() => {
                Vector2 temp1 = pos1;
                temp1.x -= number;
                _img2.rectTransform.localPosition = temp1;
                temp1.x += 2f * number;
                _img3.rectTransform.localPosition = temp1;
            }));
            // After about 0.3 s in total, hides the clones, releases the lock and calls cb with 1.
            // The caller passes upgradeGuns here, which raises the slot one level.
            tween1.OnComplete(new TweenCallback(()=> {
                _img2.gameObject.SetActive(false);
                _img3.gameObject.SetActive(false);
                item.IsMergeing = false;
                cb.Invoke(1);
            }));
        }));
    }
}

/// <summary>
/// One board slot. Its car id is mirrored in Global.gPlayerData.curItemCarId[index], where a value
/// of 0 or less means empty.
/// </summary>
public class CarItem
{
    private int curgunid;
    private int index;

    public Transform transform;//位置坐标
    private CarItemDrag itemdrag = null;
    private Text levelText = null;//等级文本
    private Image bgImg = null;//底框
    private Image gunIcon = null;//枪icon
    private Image m_LvBg = null;
    /// <summary>
    /// Half-alpha tint applied to the slot's own icon while its car is being dragged.
    /// </summary>
    readonly Color greycolor = new Color(1, 1, 1, 0.5f);//灰色显示

    private bool isgrey = false;


    private bool ishaveGuns = false;//是否已经拥有枪支
    public GameObject SelectIconObj;//当前拥有的枪支的选中状态
    private bool isDarging = false;//拖动中
    private bool isInUpgardeTime = false;//升级播放动画中
    //收益
    private float period = 0;
    private float curTime = 0;
    /// <summary>
    /// The coins paid per payout, fixed when UpdateEarnings runs.
    /// </summary>
    private decimal earnings = 0;
    public CarDesc m_CarDesc = default(CarDesc);
    
    private PointerEventData eventData;


    /// <summary>
    /// False while a gift-box car is still closed. A closed box earns nothing, can't be dragged and
    /// can't be merged onto.
    /// </summary>
    private bool m_CarBoxIsOpen = false;//宝盒车打开状态

    public bool IsMergeing = false;

    Transform earningTrans;//加钱提示
    /// <summary>
    /// The anchored position raised by 45 units, used by IsHitCurItem.
    /// </summary>
    Vector2 CenterPos = new Vector2();//每辆车的坐标
    private System.Action m_ShakeEndCallBack;//震动结束回调

    private float m_CurShakeDeltaTime = 0;//震动间隔
    private float m_MaxShakeDelteTime = 5;//震动间隔
    private float m_MaxShakeTime = 0.3f;//震动时长
    private bool m_IsShake;//正在震动中
    private int m_ShakeNum;
    private float m_StartShakeDeltaTime;//开始震动时间

    /// <summary>
    /// Countdown in Update that opens the box automatically when it reaches 0.
    /// ActiveGuns(CacheCarData) sets it for every box type except Type04.
    /// </summary>
    private float m_ShowBoxEffectTime;//宝箱动画时长
    private float m_ShowBoxEffectMaxTime = 10;//显示宝箱的特效的总时间
    /// <summary>
    /// How long a Type04 box stays on the board before it is removed, read from config.
    /// </summary>
    private float m_ShowFreeBigBoxMaxTime;//显示免费大宝箱的总时长
    private float m_ShowFreeBigBoxTime;//显示免费大宝箱的时长
    private GameObject m_BoxEffectObj;
    private CacheCarData m_CurCacheCarData ;
    //构造函数
    public CarItem(Transform trans,Transform _earningTrans, CarItemDrag drag, int index)
    {
        transform = trans;
        earningTrans = _earningTrans;
        this.index = index;
        itemdrag = drag;
        CenterPos = (transform as RectTransform).anchoredPosition + new Vector2(0,45f);
        // Naming the slot after its index lets OnClick recover the index with
        // Util.Str2Int(go.name).
        transform.name = index.ToString();
        bgImg = trans.GetComponent<Image>();
        gunIcon = trans.Find("gun_Icon").GetComponent<Image>();
        gunIcon.raycastTarget = true;
        var gunIconGameObj = gunIcon.gameObject;

        gunIconGameObj.tag = "GunsItem";

        EventTriggerListener.Get(gunIconGameObj).onBeginDrag = OnBeginDrag;
        EventTriggerListener.Get(gunIconGameObj).onDrag = OnDrag;
        EventTriggerListener.Get(gunIconGameObj).onEndDrag = OnEndDrag;

        levelText = trans.Find("lv_bg/lv_text").GetComponent<Text>();
        m_LvBg = trans.Find("lv_bg").GetComponent<Image>();
        levelText.raycastTarget = false;
        
        SelectIconObj = trans.Find("SelectIcon").gameObject;
        SelectIconObj.SetActive(false);

        //点击解锁车位
        EventTriggerListener.Get(this.gameObject).onClick = OnClick;
        // A saved id of 0 or less means the slot starts empty.
        if (Global.gPlayerData.curItemCarId[index] <= 0)
        {
            DestroyGun();
        }
        else
        {
            ActiveGuns(Global.gPlayerData.curItemCarId[index]);
            // A random 0–3 s head start staggers the first payouts of the restored cars.
            curTime = Random.Range(0f, 3f);
        }
        IsMergeing = false;

        m_ShowFreeBigBoxMaxTime = Excel_Conf.GetConfigIntValue(Excel_Conf.typeBox_4_ShowTime);

    }
    public int GunId
    {
        get
        {
            // Returns 0 when the slot is empty. While the merge animation plays it reports the
            // next level: two level-3 cars merging give GunId 4 while curgunid is still 3.
            return ishaveGuns ? (isInUpgardeTime ? curgunid + 1 : curgunid) : 0;
        }
    }
    public bool IsHaveCars
    {
        get {
            return ishaveGuns;
        }
    }
    public bool CarBoxIsOpen
    {
        get
        {
            return m_CarBoxIsOpen;
        }
    }
    /// <summary>
    /// Finishes a drag still in progress using the last stored pointer data.
    /// </summary>
    public void ResetDrag()
    {
        if (isDarging)
        {
            OnEndDrag(eventData);
        }
    }

    private void OnBeginDrag(PointerEventData _eventData)
    {
        // A drag starts only from an open, non-grey, non-merging car, and only while no other slot
        // is dragging.
        if (ishaveGuns && !isgrey && m_CarBoxIsOpen && !IsMergeing && !UIGameMain.Instance.m_MergeCarMgr.IsDraging)
        {
            eventData = _eventData;
            itemdrag.OnBeginDrag(this,gunIcon.rectTransform.position);
            isDarging = true;
            UIGameMain.Instance.m_MergeCarMgr.IsDraging = true;
            ChangeGrey();
            EventManager.Trigger<int,int>("OnBeginDrag",GunId,index);
            GameDebug.Log("开始拖动了");
        }
    }

    private void OnDrag(PointerEventData eventData)
    {
        if (isDarging)
        {
            itemdrag.OnDrag(this, eventData);
            GameDebug.Log("");
        }
    }

    /// <summary>
    /// Resolves the drop first, which may call DestroyGun on this slot through a sell, move or
    /// merge, and then resets the drag state and the icon tint.
    /// </summary>
    void OnEndDrag(PointerEventData eventData)
    {
        if (isDarging)
        {
            itemdrag.OnEndDrag(this, eventData);
            isDarging = false;
            UIGameMain.Instance.m_MergeCarMgr.IsDraging = false;
            isgrey = false;
            gunIcon.color = Color.white;
            EventManager.Trigger("OnEndDrag");
        }
    }
    /// <summary>
    /// Runs on the drop target with the dragged slot as argument. A busy target or a closed box
    /// does nothing. An equal level below the maximum merges. Any other occupied target swaps cars.
    /// An empty target receives the car.
    /// </summary>
    public void OnDragEndHit(CarItem dragItem,MergeCarMgr.DragEndCallBack _cb)
    {
        if (ishaveGuns)//被拖动的物体有枪支
        {
            if(IsMergeing || !CarBoxIsOpen)
            {
                _cb.Invoke(0);
                return;
            }
            int maxLv = Excel_Conf.GetConfigIntValue(Excel_Conf.MaxCarLevel);

            // For example, with both slots at 5 and a maximum of 30 they merge; with both slots at
            // the maximum they go through the swap branch instead.
            if (dragItem.GunId == curgunid &&  (curgunid < maxLv))//枪支数量为二的可进行合并升级
            {
                //播放升级动画
                dragItem.DestroyGun();
                isInUpgardeTime = true;
                SoundMgr.GetInstance().Play2DSound(AudioType.Merge);
                _cb.Invoke(1);
                itemdrag.PlayLevelUpAni(this,this.curgunid, bgImg.rectTransform, upgradeGuns);
                EventManager.Trigger("CombinationCar");
                return;
            }
            else//枪支数量不为二的进行交换
            {
                // The swap writes both ids into curItemCarId through ActiveGuns, which also marks
                // both boxes open, and then sends the car list to the server.
                int tempgunid = curgunid;
                ActiveGuns(dragItem.GunId);
                dragItem.ActiveGuns(tempgunid);
                ServerMgr.GetInstance().SendServerCarInfoList();
                EventManager.Trigger("EndTrashGuide");
            }
        }
        else//被拖动物体中无枪支
        {
            // Moving onto an empty slot activates the car there and empties the source slot.
            ActiveGuns(dragItem.GunId);
            dragItem.DestroyGun();
        }
        _cb.Invoke(0);
    }
    /// <summary>
    /// Destroys the child PlayEffect objects, stores -1 as the saved id, hides every child and
    /// clears the ownership, grey and drag flags and the box data.
    /// </summary>
    public void DestroyGun()
    {
        Game.PlayEffect[] array = transform.GetComponentsInChildren<Game.PlayEffect>();
        if (array != null)
        {
            for(int i=0;i < array.Length; ++i)
            {
                GameObject.Destroy(array[i].gameObject);
            }
        }

        Global.gPlayerData.curItemCarId[index] = -1;
        SetActive(false);
        curgunid = -1;
        ishaveGuns = false;
        isgrey = false;
        isDarging = false;
        m_CurCacheCarData = null;
    }
    public void ChangeGrey()
    {
        isgrey = true;
        gunIcon.color = greycolor;
    }
    /// <summary>
    /// Raises the slot by n levels unless it is already at the maximum. For example, a merged pair
    /// of 7s becomes 8. If iMaxLockedCarId was 7, it becomes 8 and the unlock events fire.
    /// Experience is then taken from car 8's merge_exp, because AddPlayerExp runs after ActiveGuns.
    /// </summary>
    public void upgradeGuns(int n=1)
    {
        isInUpgardeTime = false;
        int maxLv = Excel_Conf.GetConfigIntValue(Excel_Conf.MaxCarLevel);

        if (curgunid < maxLv)
        {
            if (curgunid + n > Global.gPlayerData.iMaxLockedCarId)
            {
                Global.gPlayerData.iMaxLockedCarId = curgunid + n;

                CarModelMgr.GetInstance().JudgeOpenCarModel(CarModelOpenType.Type02);
                EventManager.Trigger<int>("RefreshBuyGunBtn", PowerUpMgr.getMostCostEffectiveCar());

                EventManager.Trigger<int>("LockCars",curgunid+n);
                EventManager.Trigger<int>("ChangeCars", curgunid + n);
            }
            ActiveGuns(curgunid + n);
            AddPlayerExp(curgunid);
            ServerMgr.GetInstance().SendServerCarInfoList();

            EventManager.Trigger<int>("DragCreateCar",curgunid);
        }
    }


    /// <summary>
    /// Sets the payout to output_gold × (m + the shop Add buff), where m is 5 while Money5Time is
    /// positive. For example, output_gold 100 with a buff of 0.5 pays 150, or 550 under the 5x
    /// bonus. The stored value changes only when this method runs again.
    /// </summary>
    public void UpdateEarnings()
    {
        m_CarDesc = Game.TableMgr.GetInstance().GetCarDesc(curgunid);
        float m = 1f;
        if (Global.gPlayerData.Money5Time > 0f)
        {
            m = 5f;//如果有5倍收钱，这里收益*5
        }
        earnings = m_CarDesc.output_gold * (decimal)(m + ShopMgr.GetInstance().GetOtherShopBuff(ShopItemEffectType.Add));
    }
    /// <summary>
    /// Places an opened car: marks the box open, saves the id, recomputes earnings and period, and
    /// shows the level badge and icon while hiding any box effect.
    /// </summary>
    public void ActiveGuns(int gunid)
    {
        if (!ishaveGuns)
        {
            SetActive(true);

            ishaveGuns = true;
            SelectIconObj.SetActive(false);
        }

        m_LvBg.gameObject.SetActive(true);
        m_CarBoxIsOpen = true;

        curgunid = gunid;
        Global.gPlayerData.curItemCarId[index] = gunid;
        UpdateEarnings();
        // Relies on m_CarDesc, which UpdateEarnings set on the line before, so the two calls must
        // stay in this order. For example, a gold_interval of 3000 gives a 3 s period.
        period = m_CarDesc.gold_interval / 1000f;
        levelText.text = gunid.ToString();
        gunIcon.gameObject.SetActive(true);
        if (m_BoxEffectObj != null)
        {
            m_BoxEffectObj.SetActive(false);
        }

        gunIcon.overrideSprite = ResourceMgr.LoadSprite("UIAtlas/Cars/" + Game.TableMgr.GetInstance().GetCarDesc(gunid).icon);

    }
    /// <summary>
    /// Toggles only the direct children; the slot object stays active and keeps receiving clicks.
    /// </summary>
    void SetActive(bool isShow)
    {
        if (isShow)
        {
            for (int i = 0, n = this.transform.childCount; i < n; ++i)
            {
                this.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0, n = this.transform.childCount; i < n; ++i)
            {
                this.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs three independent timers each frame: the free big box lifetime, the box auto-open
    /// countdown and the payout.
    /// </summary>
    public void Update(float deltaTime)
    {
        //计算免费大车place停留多久
        if (m_ShowFreeBigBoxTime > 0)
        {
            m_ShowFreeBigBoxTime -= deltaTime;
            if (m_ShowFreeBigBoxTime <= 0)
            {
                m_ShowFreeBigBoxTime = 0;
                DestroyGun();
            }
        }
        //显示宝盒特效到达最大时间
        if (m_ShowBoxEffectTime > 0)
        {
            m_ShowBoxEffectTime -= deltaTime;
            if(m_ShowBoxEffectTime <= 0)
            {
                m_ShowBoxEffectTime = 0;
                m_BoxEffectObj.SetActive(false);
                OpenBoxCar();
            }
        }


        //汽车拥有状态，汽车宝箱是打开的
        if (ishaveGuns && m_CarBoxIsOpen)
        {
            curTime += deltaTime;
            float m = 1f;
            // The speed-up halves the period, so a 3 s period becomes 1.5 s. m is always 1 or 2,
            // so the m > 0 guard always passes.
            float curPeriod = period;
            if (Global.gPlayerData.speedUp != null && Global.gPlayerData.speedUp.durationTime > 0)
            {
                m = 2f;//如果有2倍速收钱，这里速度*2
            }
            if (m > 0)
            {
                curPeriod /= m;
            }
            if (curTime >= curPeriod)
            {
                revenue();
                // Resetting to 0 instead of subtracting the period drops any overshoot and allows
                // at most one payout per frame.
                curTime = 0;
            }
        }
        
    }

    private void revenue()
    {
        Global.gPlayerData.ChangeMoney(earnings);
        PlayEarningsTextUp();
    }
    /// <summary>
    /// Spawns a pooled floating text at the slot's position, formats the earnings with a +$ prefix
    /// and returns it to the pool after 0.5 s. The parent and scale are set only when the pooled
    /// object has no parent.
    /// </summary>
    void PlayEarningsTextUp()
    {
        Transform tran = PoolHelper.Inst.Spawn<Transform>(earningTrans);
        if (tran.parent == null)
        {
            tran.SetParent(earningTrans.parent);
            tran.localScale = Vector3.one;
        }

        tran.localPosition = this.transform.localPosition;
        tran.Find("Text").GetComponent<Text>().FormatCoin(earnings, 2, "+$", 0);
        PoolHelper.Inst.Recycle(earningTrans, tran, 0.5f);
    }
    public bool isCanCreate
    {
        get
        {
            return !ishaveGuns;
        }
    }
    public GameObject gameObject
    {
        get
        {
            return transform.gameObject;
        }
    }
    public GameObject GunIconGameObject
    {
        get
        {
            return gunIcon.gameObject;
        }
    }

    /// <summary>
    /// Recomputes the hit centre after the slot has moved.
    /// </summary>
    public void UpdateCenterPos()
    {
        CenterPos = (transform as RectTransform).anchoredPosition + new Vector2(0, 45f);

    }
    /// <summary>
    /// Closed boxes never count as hit. Otherwise the point must fall within 64 units horizontally
    /// and 65 vertically of CenterPos. For example, with a centre of (100, 145), the point (160,
    /// 90) hits and (170, 145) misses.
    /// </summary>
    public bool IsHitCurItem(Vector2 point)
    {
        return m_CarBoxIsOpen && Mathf.Abs(CenterPos.x - point.x) < 64 && Mathf.Abs(CenterPos.y - point.y) < 65f;
    }
    /// <summary>
    /// 玩家经验加成
    /// </summary>
    /// <param name="curCarId"></param>
    public void AddPlayerExp(int curCarId)
    {
        int mergeExp = Game.TableMgr.GetInstance().GetCarDesc(curCarId).merge_exp;
        var gUserLevel = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv);
        if (gUserLevel.level_up_exp > 0)
        {
            //添加经验
            Global.gPlayerData.iPlayerExp += mergeExp;
            //升级
            if (Global.gPlayerData.iPlayerExp >= gUserLevel.level_up_exp)
            {
                Global.gPlayerData.iPlayerLv += 1;
                CarModelMgr.GetInstance().JudgeOpenCarModel(CarModelOpenType.Type06);

                Global.gPlayerData.iPlayerExp -= gUserLevel.level_up_exp;
                EventManager.Trigger("RefreshPlayerLevelUp");

                if(Global.gPlayerData.iGuideId >= GuideEnum.Guide08)
                {
                    PageMgr.ShowPage<UILevelUp>();
                    EventManager.Trigger("RefreshCarList");
                }

                //上传服务器
                ServerMgr.GetInstance().SendServerPlayerLevel(Global.gPlayerData.iPlayerLv);
                int maxLevel = Excel_Conf.GetConfigIntValue(Excel_Conf.RoleLevelMax);
                // Returning here skips the RefreshPlayerExp event.
                if (Global.gPlayerData.iPlayerLv > maxLevel)
                {
                    return;
                }
            }
        }
        EventManager.Trigger("RefreshPlayerExp");
    }

    public CacheCarData CurCacheCarData
    {
        get
        {
            return m_CurCacheCarData;
        }
    }
    void StartShake()
    {
        m_IsShake = true;
    }
    /// <summary>
    /// Alternates the icon between +5 and -5 degrees on z according to the parity of m_ShakeNum.
    /// </summary>
    void UpdateShake()
    {
        m_ShakeNum++;
        Quaternion rotation = gunIcon.rectTransform.localRotation;
        if (m_ShakeNum % 2 == 0)
        {
            gunIcon.rectTransform.localRotation = Quaternion.Euler(rotation.x, rotation.y, 5);
        }
        else
        {
            gunIcon.rectTransform.localRotation = Quaternion.Euler(rotation.x, rotation.y, -5);
        }
    }
    /// <summary>
    /// Resets the rotation and counter, then fires the shake callback once and clears it.
    /// </summary>
    void StopShake()
    {
        m_ShakeNum = 0;
        m_IsShake = false;
        gunIcon.rectTransform.localRotation = Quaternion.identity;
        if (m_ShakeEndCallBack != null)
        {
            m_ShakeEndCallBack();
            m_ShakeEndCallBack = null;
        }
    }
    /// <summary>
    /// Acts only on an occupied slot whose box is still closed. A Type04 box opens the UIFreeBox
    /// page and is removed; any other box type opens at once.
    /// </summary>
    private void OnClick(GameObject go)
    {

        if (m_CarBoxIsOpen)
        {
            return;
        }
        if (!IsHaveCars)
        {
            return;
        }
        // The index is recovered from the clicked object's name, which the constructor set, and
        // used to look up the slot in _curArrItem.
        int index = Util.Str2Int(go.name);
        List<CarItem> arrCarItem = UIGameMain.Instance.m_MergeCarMgr._curArrItem;
        var cacheData = arrCarItem[index].CurCacheCarData;
        
        if (cacheData != null)
        {
            if (cacheData.BoxType == CarBoxType.Type04)
            {
                Debugger.Log("打开面板");
                m_ShowFreeBigBoxTime = 0;
                PageMgr.ShowPage<UIFreeBox>();
                arrCarItem[index].DestroyGun();
            }
            else
            {
                OpenBoxCar();
            }

        }
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01);
    }

    /// <summary>
    /// Subtracts the given seconds from a Type04 box's remaining lifetime and removes the car when
    /// it runs out. Other box types are ignored.
    /// </summary>
    public void DestroyBigFreeBox(int scend)
    {
        var data = CurCacheCarData;
        if (data != null && data.BoxType == CarBoxType.Type04)
        {
            this.m_ShowFreeBigBoxTime -= scend;
            if (this.m_ShowFreeBigBoxTime <= 0)
            {
                m_ShowFreeBigBoxTime = 0;
                DestroyGun();
            }
        }
    }
    //打开宝箱车，释放特效，激活汽车
    public void OpenBoxCar()
    {
        m_ShowBoxEffectTime = 0;
        if(m_BoxEffectObj!=null)
            m_BoxEffectObj.SetActive(false);

        m_CurCacheCarData = null;

        if (!RaceMgr.Inst.IsPlaying)
        {
            SoundMgr.GetInstance().Play2DSound(AudioType.Merge);
        }
        ActiveGuns(curgunid);

        //播放特效
        Game.PlayEffect.PlayGameEffect("car_compose", Vector3.zero,
                                                    Vector3.forward,
                                                    gameObject
        );
        ServerMgr.GetInstance().SendServerCarInfoList();
        EventManager.Trigger("RefreshEarnings");
    }

    /// <summary>
    /// Places a car that may still be a closed box: the open state comes from the data, and the
    /// level badge and icon are hidden behind a type-specific box effect. Types 01–03 and 05 open
    /// automatically after m_ShowBoxEffectMaxTime. Type04 instead gets a lifetime of
    /// m_ShowFreeBigBoxMaxTime, after which Update removes it.
    /// </summary>
    public void ActiveGuns(CacheCarData carData)
    {
        m_CurCacheCarData = carData;
        if (!ishaveGuns)
        {
            SetActive(true);

            ishaveGuns = true;
            SelectIconObj.SetActive(false);
        }
        m_CarBoxIsOpen = carData.IsOpen;
        curgunid = carData.carId;
        Global.gPlayerData.curItemCarId[index] = carData.carId;
        UpdateEarnings();
        // Cleared here so only a Type04 box, set in the switch below, carries a lifetime.
        m_ShowFreeBigBoxTime = 0;
        period = Game.TableMgr.GetInstance().GetCarDesc(curgunid).gold_interval / 1000f;

        m_LvBg.gameObject.SetActive(false);
        {
            string effectName = null;
            switch (carData.BoxType)
            {
                case CarBoxType.Type01:
                    effectName = "typeBox_1";
                    break;
                case CarBoxType.Type02:
                    effectName = "typeBox_2";
                    break;
                case CarBoxType.Type03:
                    effectName = "typeBox_3";
                    break;
                case CarBoxType.Type04:
                    effectName = "typeBox_4";
                    m_ShowFreeBigBoxTime = m_ShowFreeBigBoxMaxTime;
                    break;
                case CarBoxType.Type05:
                    effectName = "typeBox_5";
                    break;
            }

            gunIcon.gameObject.SetActive(false);
            if (m_BoxEffectObj != null)
            {
                // The previous effect is destroyed before the new one loads, so each slot holds at
                // most one box effect.
                GameObject.Destroy(m_BoxEffectObj);
            }
            m_BoxEffectObj = ResourceMgr.LoadEffect(effectName);
            m_BoxEffectObj.SetActive(true);
            Util.SetParent(m_BoxEffectObj, gameObject);
            if (carData.BoxType != CarBoxType.Type04)
            {
                m_ShowBoxEffectTime = m_ShowBoxEffectMaxTime;
            }
        }
    }

    /// <summary>
    /// Opens the box just as the countdown does when it expires.
    /// </summary>
    private void OnBoxEffectClick(GameObject go)
    {
        OpenBoxCar();
    }
}
