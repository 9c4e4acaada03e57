/*
 * Runs the main garage screen of a car-merging game. Awake binds the widgets, subscribes handlers
 * to string-keyed EventManager broadcasts, builds a MergeCarMgr over the car slot grid, and fills
 * the money, earnings, level, red-dot and mode-button displays from Global.gPlayerData. OnUpdate
 * takes a frame's delta time and turns the showcase car, switching headlight effects by its yaw.
 * It also ticks slot earnings, the free drop-car countdown, the retry timer for cached cars and
 * the trash-bin guide check. Offline time, either computed locally or read from a server JSON
 * reply, becomes free drop cars and a tiered money reward. Active and Hide attach and detach the
 * hooks for each visit, and the static Instance points at the page that last ran Awake.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System;
using Tools;
using DG.Tweening;

/// <summary>
/// Page created as UIType.Normal with UIMode.DoNothing and no collider. The constructor only sets
/// the prefab path; every widget, manager and subscription is set up in Awake.
/// </summary>
public class UIGameMain : UIPage
{
    /// <summary>
    /// Headlight phases of the rotating showcase car. UpdateCarRotation maps yaw bands to these
    /// values, and ChangeState plays an effect only when the phase differs from the previous one.
    /// </summary>
    private enum LightState
    {
        None,//没有状态
        LightStart,//灯光打开过程
        LightLoop,//灯光打开持续中
        LightEnd,//灯光关闭过程
        LightBackStart,//后侧灯光打开过程
        LightBackLoop,//后侧灯光打开持续中
        LightBackEnd,//后侧灯光关闭过程
    };
    /// <summary>
    /// Created in Awake over the bottomNode/gunsNode container. Its _arrayItem list is ticked for
    /// earnings and its _curArrItem list drives selection icons, box opening and per-slot earnings
    /// labels.
    /// </summary>
    public MergeCarMgr m_MergeCarMgr;
    private Text _playerMoneyText;//玩家金钱数量
    private Text _earningsText;//收入多少
    private Text _diamondText;//紫钻钱
    private Text _oneKeyBuyText;//一键购银钱
    private Text _ShopText;//商店
    private Text _SpeedUpText;//加速提示
    private Text m_LevelText;
    private Text m_btnMatchText;
    private Text m_SettingsText;
    private Text m_AdsText;
    private Text m_RankText;
    private Text m_LoginText;
    private Text m_TaskText;
    private Text m_BuffText;
    private Text m_SpeedBuffText;
    private Image _btnTrash;//垃圾桶
    private Image _oneKeyBuyIcon;
    private Image m_FreeCars;//免费送车
    private Image m_SpinRedPoint;
    private Image m_SignInRedPoint;
    private Image m_TaskRedPoint;
    private Image m_ShopRedPoint;
    private Image m_ShopDiscountRedPoint;
    private Button _btnOneKeyBuy;
    private Transform _btnDisOneKeyBuyTrans;
    private Button _btnSpeedUp;
    private Button _btnShop;
    private Button _btnFight;
    private Button _btnEndless;
    private RectTransform _diamondIconTrans;
    private RectTransform MoneyIconTrans;
    private Button _DiamondBtn;
    private Button _DFBBtnBtn;
    private Image _DFBBtnRedPointImg;

    private Button m_RankBtn;
    private Button _moneyBtn;
    private Button m_AdsBtn;
    private Button m_SpinBtn;
    private Button m_MemberBtn;
    private Button m_ChangeCarBtn;

    private Animator _earningTextUpAni;
    private Transform _earningTrans;
    private Transform m_CarRoot;
    private Transform m_leftExpandNode;
    private GameObject m_GoldEffectObj;
    private GameObject m_CarModel;
    public static UIGameMain Instance;
    private Slider m_LvExpSlider;
    private Text m_LvText;
    private Text m_MaxText;
    /// <summary>
    /// Base earnings stored by setEarningsText before any multiplier is applied. ShowOffLinePanel
    /// multiplies it by 60 and by whole minutes, so it is treated as a per-second rate and the
    /// offline reward ignores the 5x, shop, model and speed-up buffs.
    /// </summary>
    private decimal moneySpeed = 0;
    /// <summary>
    /// True while the offline reward page is open. It stops Refresh from starting the step guide
    /// and pauses the trash guide check; CloseUIOfflineMoney clears it.
    /// </summary>
    private bool isShowOffLineMoney = false;
    /// <summary>
    /// Seconds left until the next free drop car. It is seeded from the freeCarsTime config and
    /// refilled each time it runs out.
    /// </summary>
    private float m_CurDropCarTime;
    private float m_CurCacheDataCarTime;
    /// <summary>
    /// Set once cached car data is waiting for a free slot; while it is true and the page is
    /// active, UpdateCacheDataCar retries placement every m_MaxCacheDataCarTime seconds.
    /// </summary>
    public bool IsCanRefreshCacheData;
    private RectTransform img_diamond_res_bg;
    private RectTransform img_money_res_bg;
    private Transform m_EndlessContentTrans;
    private Text m_EndlessNumText;
    private Text m_EndlessNameText;
    private Text m_EndlessUnlockText;
    private Text m_RecordText;
    private Transform m_endlessDisTrans;
    private Transform m_DisGroupTrans;
    private Text m_DisEndlessNameText;
    /// <summary>
    /// Car id currently offered by the one-key buy button. Ids start at 1, which is why
    /// onBtnOneKeyBuy indexes buyCarsNum with _curGunId - 1.
    /// </summary>
    private int _curGunId = 1;
    /// <summary>
    /// Offline seconds saved while a race is running. Active shows the offline panel when this is
    /// above 0 and then sets it to -1, so the panel appears once.
    /// </summary>
    private int m_OffLineTime;
    private Button m_ScreencapBtn;
    private Button m_btnMatchBtn;
    private Transform m_btnMatchContentTrans;
    private Transform m_btnMatchDisGroupTrans;
    private float m_MaxCacheDataCarTime = 1f;
    /// <summary>
    /// White at 70% alpha, applied to the trash icon when no car is being dragged; DragCarUpdate
    /// switches it to full white while dragging.
    /// </summary>
    private Color grayColor = new Color(1, 1, 1, 0.7f);
    private bool isDragCar = false;
    private Tween tween;
    private Tween tweenFreeGetCar;
    private Tween tweenFreeGetCar1;
    Vector3 dragScale = new Vector3(1.2f, 1.2f, 1.2f);
    /// <summary>
    /// Scratch vector written by the trash scale tweens; each tween's OnUpdate copies it onto the
    /// trash icon transform.
    /// </summary>
    private Vector3 scale = Vector3.zero;
    private Vector3 trashDragScale = new Vector3(1.2f, 1.2f, 1.2f);
    private PlayEffect Light_R_Eff;
    private PlayEffect Light_L_Eff;
    private PlayEffect Light_bR_Eff;
    private PlayEffect Light_bL_Eff;
    private Vector3 effectPos = new Vector3(0, -51, 0);
    /// <summary>
    /// m_LastLightState starts at None, the enum's default, so the first ChangeState call always
    /// plays an effect.
    /// </summary>
    private LightState m_CurLightState;
    private LightState m_LastLightState;
    private Tween tweenChangeDiamond;
    Tweener punchScale;
    private Tween tweenChangeMoney;
    /// <summary>
    /// DateTime ticks of the last animated money refresh. RefreshOwnMoneyText uses it to animate at
    /// most once every 2 seconds; the initial 0 makes the first call always pass.
    /// </summary>
    long lastRefreshMoneyTime = 0;
    /// <summary>
    /// Yaw speed of the showcase car in degrees per second, set to 24 by loadCarModel. At that
    /// speed one full turn takes 15 seconds.
    /// </summary>
    private float rotationSpeed;
    /// <summary>
    /// Lifetime given to the start and end light effects. The loop effects use 5.5 seconds, which
    /// at 24 degrees per second matches their 132-degree yaw bands.
    /// </summary>
    private float startShowTotalTime = 1f;
    private Transform Light_R;
    private Transform Light_L;
    private Transform Light_Back_R;
    private Transform Light_Back_L;
    private Tween tweenBuyCar;
    private Tween tweenBuyCar1;
    /// <summary>
    /// The car bought last by the one-key button. Its icon is snapped back to scale 1 before the
    /// next purchase animates, so an interrupted bounce never leaves it enlarged.
    /// </summary>
    private CarItem m_CreateLastItem;
    Tweener diamondScale;
    Tweener moneyScale;
    Vector3 moneyTextValue = new Vector3(0.2f, 0.2f, 0.2f);
    Vector3 diamondTextValue = new Vector3(0.2f, 0.2f, 0.2f);
    public bool isActive = false;
    /// <summary>
    /// Parsed on first use from the comma-separated DailyCardNum config and indexed by the clamped
    /// join_count in RefreshDFBBtnRedPoint.
    /// </summary>
    private int[] DailyCardNumArr;

    public UIGameMain() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/gameMain";
    }

    /// <summary>
    /// The order matters. registerCompents must run first because almost every later call touches
    /// widgets it assigns, and InitItem needs _earningTrans from it. RefreshEarnings must run
    /// before showOfflineMoney because setEarningsText fills moneySpeed, which ShowOffLinePanel
    /// uses to price the reward.
    /// </summary>
    public override void Awake(GameObject go)
    {
        base.Awake(go);
        Instance = this;
        registerCompents();
        registerEvent();
        // The countdown starts full, so the first free car drops one whole interval after Awake,
        // not at once.
        m_CurDropCarTime = Excel_Conf.GetConfigIntValue(Excel_Conf.freeCarsTime);
        m_MergeCarMgr = new MergeCarMgr();
        Transform containTrans = this.transform.Find("bottomNode/gunsNode");
        m_MergeCarMgr.InitItem(containTrans, _earningTrans);
        // The flag is set as soon as it is read false, so only the first Awake logs
        // first_enter_game and every later one logs enter_game.
        if (!Global.gPlayerData.FirstEnterGameOpen)
        {
            Global.gPlayerData.FirstEnterGameOpen = true;
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.first_enter_game);
        }
        else
        {
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.enter_game);
        }
        // getMostCostEffectiveCar picks the car id to offer; RefreshBuyGunBtn stores it in
        // _curGunId and prices the button.
        RefreshBuyGunBtn(PowerUpMgr.getMostCostEffectiveCar());
        _diamondText.FormatCoin(Global.gPlayerData.iOwnDiamond);
        loadCarModel();
        RefreshEarnings();
        InitOwnMoneyText();
        ChangeLevel();
        ChangeMatchMapLevel();
        InitAllRedPoint();
        InitCacheCarData();
        RefreshLvExpSlider();
        RefreshRoleLevelOpen();
        showOfflineMoney();
        InitCarModel();
    }

    /// <summary>
    /// Loads car entries that could not be placed earlier and, if any exist, enables the periodic
    /// retry in UpdateCacheDataCar.
    /// </summary>
    private void InitCacheCarData()
    {
        m_MergeCarMgr.InitCacheCarData();
        if (m_MergeCarMgr.CacheCarDataLength > 0)
        {
            IsCanRefreshCacheData = true;
        }
    }
    private void InitOwnMoneyText()
    {
        _playerMoneyText.FormatCoin(Global.gPlayerData.nOwnMoney);
    }
    /// <summary>
    /// Starts the guide step matching iGuideId by calling GuideMgr's delegate for that step. A null
    /// delegate means no guide is waiting, so nothing happens. Guide04 receives whether two slots
    /// hold the same car id, meaning a merge is possible.
    /// </summary>
    public void JudgeGuide()
    {
        if (Global.gPlayerData.iGuideId == GuideEnum.Guide01)
        {
            if (GuideMgr.First != null)
            {
                GuideMgr.First(_btnFight.gameObject);
            }
        }
        else if (Global.gPlayerData.iGuideId == GuideEnum.Guide03)
        {
            if (GuideMgr.Thrid != null)
            {
                GuideMgr.Thrid(_btnOneKeyBuy.gameObject);
            }
        }
        else if (Global.gPlayerData.iGuideId == GuideEnum.Guide04)
        {
            if (GuideMgr.Fourth != null)
            {
                GuideMgr.Fourth(m_MergeCarMgr.IsHaveSameGunIdItem());
            }
        }

    }
    /// <summary>
    /// Each entry binds a broadcast name to a handler. The generic type arguments are the payload
    /// types a sender must pass, for example OnBeginDrag takes a car id and a slot index.
    /// </summary>
    private void registerEvent()
    {
        EventManager.Add<int>("RefreshBuyGunBtn", RefreshBuyGunBtn);
        EventManager.Add<decimal, decimal>("RefreshOwnMoneyText", RefreshOwnMoneyText);
        EventManager.Add<int, int>("RefreshDiamondText", RefreshDiamondText);
        EventManager.Add("RefreshMoneyDiamondText", RefreshMoneyDiamondText);
        EventManager.Add<int>("ChangeCars", ChangeCars);
        EventManager.Add<int>("LockCars", LockCars);
        EventManager.Add<int>("SelectCars", SelectCars);
        EventManager.Add("RefreshEarnings", RefreshEarnings);
        EventManager.Add("ChangeLevel", ChangeLevel);
        EventManager.Add("ChangeMatchMapLevel", ChangeMatchMapLevel);
        EventManager.Add("StartSpeedUp", SpeedUp);
        EventManager.Add("StopSpeedUp", StopSpeedUp);
        EventManager.Add("RefreshShopOtherList", RefreshEarningsText);
        EventManager.Add<int>("RefreshFreeGetCar", RefreshFreeGetCar);
        EventManager.Add("FreeBonusTime", FreeBonusTime);
        EventManager.Add("ShowFreeBonusTime", ShowFreeBonusTime);
        EventManager.Add("CloseUIOfflineMoney", CloseUIOfflineMoney);
        EventManager.Add("DestoryCar", DestoryCar);
        EventManager.Add("RefreshLineReward", RefreshLineReward);
        EventManager.Add<int, int>("OnBeginDrag", OnBeginDrag);
        EventManager.Add("OnEndDrag", OnEndDrag);
        EventManager.Add("RefreshSpinRedPoint", RefreshSpinRedPoint);
        EventManager.Add("RefreshShopRedPoint", RefreshShopRedPoint);
        EventManager.Add("Refresh_5_SpeedUp", Refresh_5_SpeedUp);
        EventManager.Add("SpinTimeComplete", SpinTimeComplete);
        EventManager.Add("RefreshPlayerExp", RefreshLvExpSlider);
        EventManager.Add("RefreshPlayerLevelUp", RefreshRoleLevelOpen);
        EventManager.Add("RefreshEndlessNum", RefreshEndlessBtnState);
        EventManager.Add("RefreshEndlessMaxDistance", RefreshEndlessMaxDistance);
        EventManager.Add("RefreshAdCoinText", RefreshAdCoin);
        EventManager.Add("RefreshJoinState", RefreshJoinState);
        EventManager.Add<MoneyType>("MoneyEffectPlayUpdate", MoneyEffectPlayUpdate);
        EventManager.Add("EndTrashGuide", EndTrashGuide);
        EventManager.Add("ResetTrashGuide", ResetTrashGuide);
        EventManager.Add("UpdateOpenCarModel", UpdateOpenCarModel);
    }
    /// <summary>
    /// Builds the selected car model through CarModelMgr and then re-evaluates whether its button
    /// should show.
    /// </summary>
    private void UpdateOpenCarModel()
    {
        CarModelMgr.GetInstance().CreateCarModel();
        OpenCarModel();
    }
    private void OpenCarModel()
    {
        // The button shows once the player reaches open_carModel_level or CarModelMgr reports the
        // feature open by other means. setEarningsText runs afterwards because the model's Type02
        // buff feeds the income multiplier.
        bool isShow = Global.gPlayerData.iPlayerLv >= Excel_Conf.GetConfigIntValue(Excel_Conf.open_carModel_level) || CarModelMgr.GetInstance().JudgeOpenCarModel();
        _DFBBtnBtn.gameObject.SetActive(isShow);
        setEarningsText();
    }
    private void unRegisterEvent()
    {
        EventManager.Remove<int>("RefreshBuyGunBtn", RefreshBuyGunBtn);
        EventManager.Remove<decimal, decimal>("RefreshOwnMoneyText", RefreshOwnMoneyText);
        EventManager.Remove<int, int>("RefreshDiamondText", RefreshDiamondText);
        EventManager.Remove("RefreshMoneyDiamondText", RefreshMoneyDiamondText);
        EventManager.Remove<int>("ChangeCars", ChangeCars);
        EventManager.Remove<int>("LockCars", LockCars);
        EventManager.Remove<int>("SelectCars", SelectCars);
        EventManager.Remove("RefreshEarnings", RefreshEarnings);
        EventManager.Remove("ChangeLevel", ChangeLevel);
        EventManager.Remove("ChangeMatchMapLevel", ChangeMatchMapLevel);
        EventManager.Remove("StartSpeedUp", SpeedUp);
        EventManager.Remove("StopSpeedUp", StopSpeedUp);
        EventManager.Remove("RefreshShopOtherList", RefreshEarningsText);
        EventManager.Remove<int>("RefreshFreeGetCar", RefreshFreeGetCar);
        EventManager.Remove("FreeBonusTime", FreeBonusTime);
        EventManager.Remove("ShowFreeBonusTime", ShowFreeBonusTime);
        EventManager.Remove("CloseUIOfflineMoney", CloseUIOfflineMoney);
        EventManager.Remove("DestoryCar", DestoryCar);
        EventManager.Remove("RefreshLineReward", RefreshLineReward);
        EventManager.Remove<int, int>("OnBeginDrag", OnBeginDrag);
        EventManager.Remove("OnEndDrag", OnEndDrag);
        EventManager.Remove("RefreshSpinRedPoint", RefreshSpinRedPoint);
        EventManager.Remove("RefreshShopRedPoint", RefreshShopRedPoint);
        EventManager.Remove("Refresh_5_SpeedUp", Refresh_5_SpeedUp);
        EventManager.Remove("RefreshPlayerExp", RefreshLvExpSlider);
        EventManager.Remove("RefreshPlayerLevelUp", RefreshRoleLevelOpen);
        EventManager.Remove("RefreshEndlessNum", RefreshEndlessBtnState);
        EventManager.Remove("RefreshEndlessMaxDistance", RefreshEndlessMaxDistance);
        EventManager.Remove("RefreshAdCoinText", RefreshAdCoin);
        EventManager.Remove("RefreshJoinState", RefreshJoinState);
        EventManager.Remove<MoneyType>("MoneyEffectPlayUpdate", MoneyEffectPlayUpdate);
    }
    /// <summary>
    /// Both handlers re-evaluate the red dot on the model button, which depends on join_state and
    /// on the iAdCoin balance.
    /// </summary>
    private void RefreshJoinState()
    {
        RefreshDFBBtnRedPoint();
    }
    private void RefreshAdCoin()
    {
        RefreshDFBBtnRedPoint();
        CarModelMgr.GetInstance().JudgeOpenCarModel(CarModelOpenType.Type07);
    }
    /// <summary>
    /// Called when the 5x income period changes. It toggles the gold effect, recomputes the
    /// earnings labels and reports the remaining 5x time to the server.
    /// </summary>
    private void Refresh_5_SpeedUp()
    {
        RefreshShowGoldEffect();
        ServerMgr.GetInstance().SendServerFiveEarningTime();
    }
    /// <summary>
    /// Adds one free spin, then either clamps at the cap or restarts the recharge interval. With
    /// SPIN_MaxTimes 3: going from 2 to 3 hits the cap, so SpinFreeTime becomes 0 and recharge
    /// stops; going from 1 to 2 sets SpinFreeTime to SPIN_MaxIntervalTimes for the next spin.
    /// </summary>
    private void SpinTimeComplete()
    {

        Global.gPlayerData.SpinRewardNum++;
        //通知服务器现在的免费旋转次数
        ServerMgr.GetInstance().SendServerSpinFreeNum();
        int maxTimes = Excel_Conf.GetConfigIntValue(Excel_Conf.SPIN_MaxTimes);
        int SPIN_MaxIntervalTimes = Excel_Conf.GetConfigIntValue(Excel_Conf.SPIN_MaxIntervalTimes);
        if (Global.gPlayerData.SpinRewardNum >= maxTimes)
        {
            Global.gPlayerData.SpinRewardNum = maxTimes;
            Global.gPlayerData.SpinFreeTime = 0f;
        }
        else
        {
            Global.gPlayerData.SpinFreeTime = SPIN_MaxIntervalTimes;
        }
        RefreshSpinRedPoint();
    }
    /// <summary>
    /// Passing -1 for both id and index makes ShowCarSelectIcon clear every slot's icon, then the
    /// trash icon shrinks back and turns grey.
    /// </summary>
    private void OnEndDrag()
    {
        ShowCarSelectIcon(false, -1, -1);
        DragCarUpdate(false);
        isDragCar = false;
    }
    /// <summary>
    /// Highlights merge targets at once. The trash highlight waits trash_delay_time in a coroutine
    /// run on LoadingMgr.Inst, so a quick drag and drop never enlarges the bin.
    /// </summary>
    private void OnBeginDrag(int carId, int index)
    {
        ShowCarSelectIcon(true, carId, index);
        isDragCar = true;
        LoadingMgr.Inst.StartCoroutine(DelayDragCarUpdate());
    }
    /// <summary>
    /// isDragCar is checked after the wait; if the drag ended in the meantime, OnEndDrag has
    /// already reset the icon and nothing more happens.
    /// </summary>
    private IEnumerator DelayDragCarUpdate()
    {
        yield return new WaitForSeconds(Excel_Conf.GetConfigFloatValue(Excel_Conf.trash_delay_time));
        if (isDragCar)
        {
            DragCarUpdate(isDragCar);
        }
    }
    /// <summary>
    /// Any running trash tween is killed first so the grow and shrink tweens never fight over the
    /// scale. Growing always animates from 1 to 1.2 over trash_scale_time. Shrinking animates from
    /// 1.2 back to 1, but only when the icon is currently larger than 1.
    /// </summary>
    private void DragCarUpdate(bool isDrag)
    {
        float time = Excel_Conf.GetConfigFloatValue(Excel_Conf.trash_scale_time);
        if (tween != null)
            tween.Kill();
        if (isDrag)
        {
            _btnTrash.color = Color.white;
            tween = DOTween.To(() => Vector3.one, x => scale = x, trashDragScale, time);
            tween.SetEase(Ease.Linear);
            tween.OnUpdate(() =>
            {
                _btnTrash.transform.localScale = scale;
            });
        }
        else
        {
            _btnTrash.color = grayColor;
            if (_btnTrash.transform.localScale.x > 1)
            {
                tween = DOTween.To(() => trashDragScale, x => scale = x, Vector3.one, time);
                tween.SetEase(Ease.Linear);
                tween.OnUpdate(() =>
                {
                    _btnTrash.transform.localScale = scale;
                });
            }
        }
    }
    /// <summary>
    /// While dragging, shows the select icon on every other slot that holds the same car id and
    /// whose box is already open, which are the valid merge targets. Skipping index keeps the
    /// dragged slot itself unmarked.
    /// </summary>
    private void ShowCarSelectIcon(bool isShow, int carID, int index)
    {
        int _curArrItemNum = m_MergeCarMgr._curArrItem.Count;
        if (isShow)
        {
            for (int i = 0; i < _curArrItemNum; i++)
            {
                if (i != index && m_MergeCarMgr._curArrItem[i].GunId == carID && m_MergeCarMgr._curArrItem[i].CarBoxIsOpen)
                {
                    m_MergeCarMgr._curArrItem[i].SelectIconObj.SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < _curArrItemNum; i++)
            {
                m_MergeCarMgr._curArrItem[i].SelectIconObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Computes offline seconds locally from LastOffLineTime. During a race the value is only kept
    /// when it reaches offline_time; otherwise -1 is stored so Active shows nothing. Outside a
    /// race, showOfflineMoney applies its own guide and 120-second checks. For example, with
    /// offline_time 300, a 200-second gap during a race stores -1.
    /// </summary>
    private void RefreshLineReward()
    {
        int showTime = Excel_Conf.GetConfigIntValue(Excel_Conf.offline_time);
        TimeSpan diff = DateTime.Now - Global.gPlayerData.LastOffLineTime;
        int offlineSeconds = (int)diff.TotalSeconds;
        if (RaceMgr.Inst.IsPlaying)
        {
            Debugger.Log("正在比赛中，先记录时间，等回到主界面在弹出离线奖励");
            if (offlineSeconds >= showTime)
            {
                m_OffLineTime = offlineSeconds;
            }
            else
            {
                m_OffLineTime = -1;
            }
            return;
        }
        if (offlineSeconds < showTime)
        {
            return;
        }
        showOfflineMoney();
    }

    private void ErrorCallBack(string obj)
    {
        Debugger.Log("ErrorCallBack={0}", obj);
    }

    /// <summary>
    /// Expects a JSON reply shaped like result.offLineTime. The free-get timer is reduced first,
    /// even during a race. After that, a race only defers the panel through m_OffLineTime;
    /// otherwise free drop cars are granted, then gaps shorter than offline_time return before the
    /// panel and CompareData("UP") are reached.
    /// </summary>
    private void SuccessCallBack(string obj)
    {
        Debugger.Log("SuccessCallBack={0}", obj);
        JsonData jsonData = JsonMapper.ToObject(obj);
        if (jsonData.Contains("result"))
        {
            if (jsonData["result"].Contains("offLineTime"))
            {
                int offlineSeconds = Util.Str2Int(jsonData["result"]["offLineTime"].ToString());
                UpdateFreeGetCarTime(offlineSeconds);
                int showTime = Excel_Conf.GetConfigIntValue(Excel_Conf.offline_time);
                if (RaceMgr.Inst.IsPlaying)
                {
                    Debugger.Log("正在比赛中，先记录时间，等回到主界面在弹出离线奖励");
                    if (offlineSeconds >= showTime)
                    {
                        m_OffLineTime = offlineSeconds;
                    }
                    else
                    {
                        m_OffLineTime = -1;
                    }
                    return;
                }
                JudgeOfflineTimeFreeCar(offlineSeconds);
                Debugger.Log("offLineTime={0}", offlineSeconds);
                if (offlineSeconds < showTime)
                {
                    return;
                }
                ShowOffLinePanel(offlineSeconds);
                ServerMgr.GetInstance().CompareData("UP");
            }
        }
    }

    /// <summary>
    /// Runs after a car is thrown in the trash. It plays the drop effect on the bin, recomputes
    /// income, reports the car list to the server, and, if the trash guide is showing, closes it
    /// and marks that guide complete.
    /// </summary>
    private void DestoryCar()
    {
        PlayEffect.PlayGameEffect("car_drop", Vector3.zero, Vector3.forward, _btnTrash.gameObject, 2f);
        RefreshEarnings();
        //丢垃圾管送服务器状态
        ServerMgr.GetInstance().SendServerCarInfoList();
        //判断是否有垃圾桶的引导
        if (GuideMgr.TrashGuide != null)
        {
            PageMgr.ClosePage<UIGuide>();
            GuideMgr.TrashGuide = null;
            Global.gPlayerData.IsCompleteTrashGuide = true;
        }
    }

    private void CloseUIOfflineMoney()
    {
        isShowOffLineMoney = false;
        JudgeGuide();
    }


    /// <summary>
    /// FreeBonusTime and ShowFreeBonusTime hand off to each other. The first shows the free-car
    /// icon and starts its ShowFreeBonusTime window; the second hides the icon and starts the
    /// FreeBonusTime wait before the next offer.
    /// </summary>
    private void FreeBonusTime()
    {
        m_FreeCars.gameObject.SetActive(true);
        Global.gPlayerData.ShowFreeBonusTime = Excel_Conf.GetConfigIntValue(Excel_Conf.ShowFreeFounsTime);
    }
    private void ShowFreeBonusTime()
    {
        m_FreeCars.gameObject.SetActive(false);
        Global.gPlayerData.FreeBonusTime = Excel_Conf.GetConfigIntValue(Excel_Conf.FreeBonusTime);
    }
    /// <summary>
    /// The event argument is ignored and the stored iMaxLockedCarId is used. The new-car page opens
    /// only above ShowUpLevelPanelNeedLv, and the unlock effect plays from ShowNewCarEffectLevel
    /// upward, so each check can pass without the other.
    /// </summary>
    private void LockCars(int obj)
    {
        int iMaxLockedCarId = Global.gPlayerData.iMaxLockedCarId;
        int showUpLevelPanelNeedLv = GameDefine.ShowUpLevelPanelNeedLv;
        if (iMaxLockedCarId > showUpLevelPanelNeedLv)
        {
            PageMgr.ShowPage<UINewCar>();
        }
        if (iMaxLockedCarId >= GameDefine.ShowNewCarEffectLevel)
        {
            PlayEffect.PlayGameEffect("car_get", effectPos, Vector3.forward, m_leftExpandNode.gameObject, 30f);
        }
    }

    /// <summary>
    /// Asks for a Type01 box car through the CreateBoxCar broadcast. A null item means no slot was
    /// free, so the data is cached and the retry timer is enabled. Otherwise the icon pops from 0
    /// to 1.05 and then settles to 1, taking 0.2 seconds for each step.
    /// </summary>
    private void RefreshFreeGetCar(int gunId)
    {
        CacheCarData cacheCarData = new CacheCarData();
        cacheCarData.Init(gunId, CarBoxType.Type01, false);
        EventManager.Trigger<CacheCarData, Action<CarItem>>("CreateBoxCar", cacheCarData, (item) =>
        {
            if (item != null)
            {
                float number = 0;
                tweenFreeGetCar = DOTween.To(() => number, x => number = x, 1.05f, 0.2f);
                tweenFreeGetCar.SetEase(Ease.InSine);
                tweenFreeGetCar.OnUpdate(() =>
                {
                    item.GunIconGameObject.transform.localScale = new Vector3(number, number, number);
                });
                tweenFreeGetCar.OnComplete(() =>
                {
                    tweenFreeGetCar1 = DOTween.To(() => number, x => number = x, 1, 0.2f);
                    tweenFreeGetCar1.SetEase(Ease.InSine);
                    tweenFreeGetCar1.OnUpdate(() =>
                    {
                        item.GunIconGameObject.transform.localScale = new Vector3(number, number, number);
                    });
                });
            }
            else
            {
                m_MergeCarMgr.AddCacheCarData(cacheCarData);
                IsCanRefreshCacheData = true;
            }
        });
    }
    /// <summary>
    /// Called with the frame's delta time. Each step checks its own gate, such as page activity,
    /// guide progress or timers, so the order among them carries no dependency.
    /// </summary>
    public void OnUpdate(float deltaTime)
    {
        UpdateCarRotation(deltaTime);
        UpdateCarEarnings(deltaTime);
        UpdateFreeDropCar(deltaTime);
        UpdateCacheDataCar(deltaTime);
        UpdateJudgeAllCarDifference(deltaTime);
    }
    /// <summary>
    /// Retries cached cars once per m_MaxCacheDataCarTime of active time. With the 1-second value
    /// and 16 ms frames, a retry happens about every 63 frames, and the timer does not advance
    /// while the page is inactive.
    /// </summary>
    private void UpdateCacheDataCar(float deltaTime)
    {
        if (IsCanRefreshCacheData && isActived)
        {
            m_CurCacheDataCarTime += deltaTime;
            if (m_CurCacheDataCarTime >= m_MaxCacheDataCarTime)
            {
                m_CurCacheDataCarTime = 0;
                m_MergeCarMgr.RefreshCacheCarData();
            }
        }
    }
    /// <summary>
    /// No free cars drop until the step guide reaches Guide08. If freeCarsTime is 0 or less, the
    /// countdown never starts because of the greater-than-zero check.
    /// </summary>
    private void UpdateFreeDropCar(float deltaTime)
    {
        if (Global.gPlayerData.iGuideId < GuideEnum.Guide08)
        {
            return;
        }
        if (m_CurDropCarTime > 0)
        {
            m_CurDropCarTime -= deltaTime;
            if (m_CurDropCarTime <= 0)
            {
                m_CurDropCarTime = Excel_Conf.GetConfigIntValue(Excel_Conf.freeCarsTime);
                PowerUpMgr.CreateFreeDropCar();
            }
        }
    }
    /// <summary>
    /// Only slots that currently hold a car are ticked, and each slot produces its own income.
    /// </summary>
    private void UpdateCarEarnings(float deltaTime)
    {
        int arrayItemCount = m_MergeCarMgr._arrayItem.Count;
        for (int i = 0; i < arrayItemCount; i++)
        {
            if (m_MergeCarMgr._arrayItem[i].IsHaveCars)
            {
                m_MergeCarMgr._arrayItem[i].Update(deltaTime);
            }
        }
    }
    /// <summary>
    /// The car turns with a negative yaw, so its angle falls from the 270 set by loadCarModel. The
    /// bands, in the order they are met, are: 270 to 246 start, 246 to 114 loop, 114 to 90 end, 90
    /// to 66 back start, 66 to 0 and 360 to 294 back loop, and 294 to 270 back end.
    /// localEulerAngles stays within 0 to 360, so the bands cover the whole turn.
    /// </summary>
    private void UpdateCarRotation(float deltaTime)
    {
        if (isActived && m_CarModel != null)
        {
            m_CarModel.transform.Rotate(0f, -rotationSpeed * deltaTime, 0f);
            float curRot = m_CarModel.transform.localEulerAngles.y;
            if (curRot <= 270 && curRot >= 246)
            {
                ChangeState(LightState.LightStart);
            }
            else if (curRot < 246 && curRot >= 114)
            {
                ChangeState(LightState.LightLoop);
            }
            else if (curRot < 114 && curRot >= 90)
            {
                ChangeState(LightState.LightEnd);
            }
            else if (curRot < 90 && curRot >= 66)
            {
                ChangeState(LightState.LightBackStart);
            }
            else if ((curRot < 66 && curRot >= 0) || (curRot <= 360 && curRot >= 294))
            {
                ChangeState(LightState.LightBackLoop);
            }
            else if (curRot < 294 && curRot > 270)
            {
                ChangeState(LightState.LightBackEnd);
            }
        }
    }
    /// <summary>
    /// m_CurLightState is written before the comparison. The early return makes each band fire its
    /// effect once on entry rather than on every frame; None is excluded so it never blocks.
    /// </summary>
    private void ChangeState(LightState state)
    {
        m_CurLightState = state;
        if (m_CurLightState == m_LastLightState && m_CurLightState != LightState.None)
        {
            return;
        }
        switch (m_CurLightState)
        {
            case LightState.LightStart:
                StartLight();
                break;
            case LightState.LightLoop:
                LoopLight();
                break;
            case LightState.LightEnd:
                EndLight();
                break;
            case LightState.LightBackStart:
                StartBackLight();
                break;
            case LightState.LightBackLoop:
                LoopBackLight();
                break;
            case LightState.LightBackEnd:
                EndBackLight();
                break;
        }
        m_LastLightState = m_CurLightState;
    }

    /// <summary>
    /// Light transforms are found by name in loadCarModel and stay null when the model has no such
    /// node, so each side is checked separately. The returned effect replaces the stored one.
    /// </summary>
    private void StartLight()
    {
        if (Light_R != null)
        {
            Light_R_Eff = PlayEffect.PlayGameEffect("car_light_start", new Vector3(0, 0, 0), Vector3.forward, Light_R.gameObject, startShowTotalTime);
        }
        if (Light_L != null)
        {
            Light_L_Eff = PlayEffect.PlayGameEffect("car_light_start", new Vector3(0, 0, 0), Vector3.forward, Light_L.gameObject, startShowTotalTime);
        }
    }
    /// <summary>
    /// The 5.5-second lifetime matches the time to cross the 132-degree loop band at 24 degrees per
    /// second.
    /// </summary>
    private void LoopLight()
    {
        if (Light_R != null)
        {
            Light_R_Eff = PlayEffect.PlayGameEffect("car_light_loop", new Vector3(0, 0, 0), Vector3.forward, Light_R.gameObject, 5.5f);
        }
        if (Light_L != null)
        {
            Light_L_Eff = PlayEffect.PlayGameEffect("car_light_loop", new Vector3(0, 0, 0), Vector3.forward, Light_L.gameObject, 5.5f);
        }
    }
    private void EndLight()
    {
        if (Light_R != null)
        {
            Light_R_Eff = PlayEffect.PlayGameEffect("car_light_end", new Vector3(0, 0, 0), Vector3.forward, Light_R.gameObject, startShowTotalTime);
        }
        if (Light_L != null)
        {
            Light_L_Eff = PlayEffect.PlayGameEffect("car_light_end", new Vector3(0, 0, 0), Vector3.forward, Light_L.gameObject, startShowTotalTime);
        }
    }
    /// <summary>
    /// The back light methods mirror the front ones but use the two back light nodes and the
    /// car_light_back effects.
    /// </summary>
    private void StartBackLight()
    {
        if (Light_Back_R != null)
        {
            Light_bR_Eff = PlayEffect.PlayGameEffect("car_light_back_start", new Vector3(0, 0, 0), Vector3.forward, Light_Back_R.gameObject, startShowTotalTime);
        }
        if (Light_Back_L != null)
        {
            Light_bL_Eff = PlayEffect.PlayGameEffect("car_light_back_start", new Vector3(0, 0, 0), Vector3.forward, Light_Back_L.gameObject, startShowTotalTime);
        }
    }
    private void LoopBackLight()
    {
        if (Light_Back_R != null)
        {
            Light_bR_Eff = PlayEffect.PlayGameEffect("car_light_back_loop", new Vector3(0, 0, 0), Vector3.forward, Light_Back_R.gameObject, 5.5f);
        }
        if (Light_Back_L != null)
        {
            Light_bL_Eff = PlayEffect.PlayGameEffect("car_light_back_loop", new Vector3(0, 0, 0), Vector3.forward, Light_Back_L.gameObject, 5.5f);
        }
    }
    private void EndBackLight()
    {
        if (Light_Back_R != null)
        {
            Light_bR_Eff = PlayEffect.PlayGameEffect("car_light_back_end", new Vector3(0, 0, 0), Vector3.forward, Light_Back_R.gameObject, startShowTotalTime);
        }
        if (Light_Back_L != null)
        {
            Light_bL_Eff = PlayEffect.PlayGameEffect("car_light_back_end", new Vector3(0, 0, 0), Vector3.forward, Light_Back_L.gameObject, startShowTotalTime);
        }
    }

    /// <summary>
    /// Sent when the shop's other list changes, because shop buffs alter both the page's earnings
    /// label and each slot's own label.
    /// </summary>
    private void RefreshEarningsText()
    {
        setEarningsText();
        UpdateCarItemEarnings();
    }

    /// <summary>
    /// Stops the one-second label timer, shows X2 again and reports the speed-up time to the
    /// server. setEarningsText drops the speed factor to 1 once SpeedUpTime is no longer positive.
    /// </summary>
    private void StopSpeedUp()
    {
        setEarningsText();
        TimerMgr.Instance.Destroy("speedUp");
        _SpeedUpText.text = "X2";
        ServerMgr.GetInstance().SendServerTwoSpeedTime();
    }

    /// <summary>
    /// A repeating one-second timer shows the remaining speed-up time rounded up. For example, 75.2
    /// seconds is passed as 76 to Util.ChageSecondsToMinutes. When the duration runs out, the timer
    /// destroys itself and the label returns to X2.
    /// </summary>
    private void SpeedUp()
    {
        setEarningsText();
        TimerMgr.Instance.AddTimerRepeat("speedUp", 1f, () =>
           {
               if (Global.gPlayerData.speedUp != null && Global.gPlayerData.speedUp.durationTime > 0f)
               {
                   _SpeedUpText.text = Util.ChageSecondsToMinutes(Mathf.CeilToInt(Global.gPlayerData.speedUp.durationTime));
               }
               else
               {
                   TimerMgr.Instance.Destroy("speedUp");
                   _SpeedUpText.text = "X2";
               }
           });
        ServerMgr.GetInstance().SendServerTwoSpeedTime();
    }


    /// <summary>
    /// Income multiplier = (5 during Money5Time, otherwise 1) + shop Add buff + model Type02 buff;
    /// speed factor = 2 while SpeedUpTime is positive, otherwise 1. Example: 5 + 0.5 + 0.2 = 5.7
    /// gives "570%", speed gives "200%", and base earnings of 100 display as 100 × 5.7 × 2 = 1140.
    /// </summary>
    private void setEarningsText()
    {
        float multiTime = 1f;
        if (Global.gPlayerData.Money5Time > 0f)
        {
            multiTime = 5f;
        }
        multiTime += ShopMgr.GetInstance().GetOtherShopBuff(ShopItemEffectType.Add);
        multiTime += CarModelMgr.GetInstance().GetCarModelAddBuffByType(CarModelAttributeType.Type02);
        string content = (multiTime * 100).ToString() + "%";
        ExtendTool.SetText(m_BuffText, "BonusNums", content);
        int speedUpTime = (Global.gPlayerData.SpeedUpTime > 0f) ? 2 : 1;

        var speedContent = (speedUpTime * 100).ToString() + "%";
        ExtendTool.SetText(m_SpeedBuffText, "speedNums", speedContent);
        string suffixText = Util.GetTransLationText("speedDesc");

        // The unmultiplied total is stored in moneySpeed before scaling, for the offline reward.
        var earning = PowerUpMgr.getEarnings(m_MergeCarMgr._arrayItem);
        moneySpeed = earning;
        decimal earnSpeed = ((decimal)(multiTime) * speedUpTime);
        earning *= earnSpeed;
        _earningsText.FormatCoin(earning, 2, suffixText, 1);
    }

    /// <summary>
    /// Updates the normal-race level label, re-checks whether the match button is unlocked by the
    /// new map level, and lets CarModelMgr test its Type03 unlock condition.
    /// </summary>
    private void ChangeLevel()
    {
        ExtendTool.SetText(m_LevelText, "Level", Global.gPlayerData.IMapLevel.ToString());
        RefreshMatchBtnState();
        CarModelMgr.GetInstance().JudgeOpenCarModel(CarModelOpenType.Type03);
    }

    private void ChangeMatchMapLevel()
    {
        ExtendTool.SetText(m_btnMatchText, "Level", Global.gPlayerData.IMatchMapLevel.ToString());
         CarModelMgr.GetInstance().JudgeOpenCarModel(CarModelOpenType.Type04);
    }

    /// <summary>
    /// Local offline reward path, skipped until Guide08. It grants offline drop cars, restarts the
    /// airdrop cycle above open_airDrop_level, and reduces the free-get timer. The panel follows
    /// only when the gap is at least 120 seconds.
    /// </summary>
    private void showOfflineMoney()
    {
        if (Global.gPlayerData.iGuideId < GuideEnum.Guide08)
        {
            return;
        }
        TimeSpan diff = DateTime.Now - Global.gPlayerData.LastOffLineTime;
        int offlineSeconds = (int)diff.TotalSeconds;
        int minute = (int)diff.TotalMinutes;
        JudgeOfflineTimeFreeCar(offlineSeconds);
        int openLevel = Util.Str2Int(TableMgr.GetInstance().GetConfDesc(Excel_Conf.open_airDrop_level).Value);
        if (Global.gPlayerData.iPlayerLv > openLevel)
        {
            ShowFreeBonusTime();
        }
        UpdateFreeGetCarTime(offlineSeconds);
        Debugger.Log("离线时间 seconds={0}", offlineSeconds);
        if (offlineSeconds < 120)
        {				
            return;
        }
       ShowOffLinePanel(offlineSeconds);
    }

    /// <summary>
    /// Subtracts offline seconds from the shop's free-car wait. For example, 300 left and 120
    /// offline leaves 180; 400 offline sets it to 0 and refreshes the shop red dot. A wait of 0 or
    /// less is left unchanged.
    /// </summary>
    public void UpdateFreeGetCarTime(int seconds)
    {
        if (Global.gPlayerData.fFreeGetCarTime > 0)
        {
            if (seconds >= Global.gPlayerData.fFreeGetCarTime)
            {
                Global.gPlayerData.fFreeGetCarTime = 0;
                RefreshShopRedPoint();
            }
            else
            {
                Global.gPlayerData.fFreeGetCarTime -= seconds;
                if (Global.gPlayerData.fFreeGetCarTime <= 0)
                {
                    Global.gPlayerData.fFreeGetCarTime = 0;
                }
            }
        }
    }
    /// <summary>
    /// Sums tiered rewards per whole minute at a rate of moneySpeed × 60. Example: tiers (0, 60,
    /// ×1) and (60, 180, ×0.5), 100 minutes, moneySpeed 2 gives 120 per minute. That is 60 × 1 ×
    /// 120 = 7200 plus 40 × 0.5 × 120 = 2400, total 9600. The loop stops at the first tier whose
    /// min_time is not passed, so tiers must be in ascending order.
    /// </summary>
    private void ShowOffLinePanel(int seconds)
    {
        // Integer division drops the partial minute, so 179 seconds counts as 2 minutes.
        int minute = seconds / 60;
        decimal per = moneySpeed * 60;
        decimal totalMoney = 0;

        List<OfflineRewardDesc> tableList = TableMgr.GetInstance().GeOfflineRewardDescList();
        for (int i = 0; i < tableList.Count; i++)
        {
            OfflineRewardDesc desc = tableList[i];
            int minTime = desc.min_time;
            int maxTime = desc.max_time;
            float multiple = desc.revenue_multiple;
            if (minute > minTime)
            {
                float realOffLineTime = 0;
                if (minute >= maxTime)
                {
                    realOffLineTime = (maxTime - minTime);
                }
                else
                {
                    realOffLineTime = (minute - minTime);
                }
                totalMoney += per * (decimal)(realOffLineTime) * (decimal)(multiple);
            }
            else
            {
                break;
            }
        }
        // A zero total, for example when moneySpeed is 0, leaves the flag false and shows no page.
        isShowOffLineMoney = totalMoney > 0;
        if (isShowOffLineMoney)
        {
            PageMgr.ShowPage<UIOfflineMoney>(totalMoney);
        }
    }
    /// <summary>
    /// One free car per full freeCarsTime interval offline, capped first by OfflineFreeDropCarNum
    /// and then by the number of empty slots. For example, an interval of 60 and 500 seconds gives
    /// 8; with a cap of 5 and 3 empty slots, 3 cars are created.
    /// </summary>
    private void JudgeOfflineTimeFreeCar(int seconds)
    {
        int intervalTime = Excel_Conf.GetConfigIntValue(Excel_Conf.freeCarsTime);
        int num = seconds / intervalTime;
        num = num > GameDefine.OfflineFreeDropCarNum ? GameDefine.OfflineFreeDropCarNum : num;
        int noHaveCarLenth = m_MergeCarMgr.GetNoHaveCarsLength();
        num = num >= noHaveCarLenth ? noHaveCarLenth : num;
        if (num > 0)
        {
            PowerUpMgr.CreateFreeDropCar(num);
        }
    }

    private void RefreshDaiBiText()
    {
    }

    /// <summary>
    /// The count-up starts in a coroutine on LoadingMgr.Inst so the caller does not wait for the
    /// 0.83-second delay.
    /// </summary>
    private void RefreshDiamondText(int oldDiamond, int changeDiamond)
    {
        LoadingMgr.Inst.StartCoroutine(StartChangeDiamond(oldDiamond, changeDiamond));
    }

    private void RefreshMoneyDiamondText()
    {
        _playerMoneyText.FormatCoin(Global.gPlayerData.nOwnMoney);
        _diamondText.FormatCoin(Global.gPlayerData.iOwnDiamond);
    }

    /// <summary>
    /// After the delay, counts from oldDiamond up to oldDiamond + changeDiamond over 0.3 seconds,
    /// truncating the tween value. For example, 100 and +50 shows values climbing to 150. A newer
    /// call kills the running count first.
    /// </summary>
    private IEnumerator StartChangeDiamond(int oldDiamond, int changeDiamond)
    {
        yield return new WaitForSeconds(0.83f);
        float number = 0;
        float endValues = changeDiamond;
        float duration = 0.3f;
        int curMoneyData = 0;
        if (tweenChangeDiamond != null)
            tweenChangeDiamond.Kill();
        tweenChangeDiamond = DOTween.To(() => number, x => number = x, endValues, duration);
        tweenChangeDiamond.OnUpdate(() =>
        {
            curMoneyData = oldDiamond + (int)number;
            _diamondText.FormatCoin(curMoneyData);
        });
    }

    private void RefreshEarnings()
    {
        setEarningsText();
    }

    /// <summary>
    /// Always reloads the model, even when the id is unchanged, unlike ChangeCars.
    /// </summary>
    private void SelectCars(int obj)
    {
        Global.gPlayerData.iCurUsedCarId = obj;
        loadCarModel();
    }

    /// <summary>
    /// Used when a merge unlocks a new car. It does nothing for the car already in use; otherwise
    /// it swaps the model, logs the unlock to both analytics tools and refreshes the shop red dot,
    /// since the maximum car affects it.
    /// </summary>
    private void ChangeCars(int id)
    {
        if (Global.gPlayerData.iCurUsedCarId == id)
        {
            return;
        }
        Global.gPlayerData.iCurUsedCarId = id;
        loadCarModel();
        ThirdPartEventTool.UnitCarLevel(id);
        ThirdPartAppLogEventTool.SendGetItem("解锁新车", id + "车", "合成解锁", 1);
        RefreshShopRedPoint();
    }

    /// <summary>
    /// Animates the money label at most once every 2 whole seconds. The integer division means a
    /// call 1.9 seconds after the last one gives 1 and returns, which leaves the label as it was.
    /// When it does run, it rolls from old to old + change over 0.2 seconds and ends on the real
    /// balance.
    /// </summary>
    private void RefreshOwnMoneyText(decimal old, decimal change)
    {
        long daoqi = (System.DateTime.Now.Ticks - lastRefreshMoneyTime) / TimeSpan.TicksPerSecond;
        if (daoqi < 2)
        {
            return;
        }
        _playerMoneyText.FormatCoin(Global.gPlayerData.nOwnMoney);
        float number = 0;
        float endValues = 1;
        float duration = 0.2f;
        decimal curMoneyData = 0;
        if (tweenChangeMoney != null)
            tweenChangeMoney.Kill();
        tweenChangeMoney = DOTween.To(() => number, x => number = x, endValues, duration);
        tweenChangeMoney.OnUpdate(() =>
        {
            curMoneyData = old + change * (decimal)number;
            _playerMoneyText.FormatCoin(curMoneyData);
        });
        tweenChangeMoney.OnComplete(() =>
        {
            _playerMoneyText.FormatCoin(Global.gPlayerData.nOwnMoney);
        });
        // The running punch is killed and the scale reset to 1 first, so repeated punches do not
        // stack into a permanently larger label.
        if (punchScale != null)
        {
            punchScale.Kill();
            _playerMoneyText.transform.localScale = Vector3.one;
        }
        punchScale = _playerMoneyText.transform.DOPunchScale(moneyTextValue, duration).OnComplete(() =>
        {
            _playerMoneyText.transform.localScale = Vector3.one;
        });
        // A changed balance can change whether the offered car is affordable, and also the
        // discount red dot.
        RefreshBuyGunBtn(_curGunId);
        RefreshShopDiscountRedPoint();
        lastRefreshMoneyTime = System.DateTime.Now.Ticks;
    }

    /// <summary>
    /// Price = shop price × (1 − Discount buff). For example, 1000 with a 0.2 discount gives 800.
    /// The button is interactable and its grey overlay hidden only when JudgeMoneyIsFull(price)
    /// returns true.
    /// </summary>
    private void RefreshBuyGunBtn(int gunid)
    {
        _curGunId = gunid;
        CarDesc desc = TableMgr.GetInstance().GetCarDesc(gunid);
        _oneKeyBuyIcon.sprite = ResourceMgr.LoadSprite("UIAtlas/Shadow/shadow_" + desc.icon);
        decimal price = PowerUpMgr.getShopPirce(gunid) * (decimal)(1 - ShopMgr.GetInstance().GetOtherShopBuff(ShopItemEffectType.Discount));
        bool isFull = Global.gPlayerData.JudgeMoneyIsFull(price);
        _btnOneKeyBuy.interactable = isFull;
        _btnDisOneKeyBuyTrans.gameObject.SetActive(!isFull);
        _oneKeyBuyText.FormatCoin(price);
    }

    /// <summary>
    /// Looks up every widget by its path under the page prefab and registers the click handlers. It
    /// also sets the y of the anchored position of six layout roots, using one fixed set of offsets
    /// when Util.Flag_ExternScreen is true and another otherwise. The x and z values are kept.
    /// </summary>
    void registerCompents()
    {
        Debugger.Log("w=" + Screen.width + "--h=" + Screen.height + "SystemInfo.deviceModel = " + SystemInfo.deviceModel);
        RectTransform leftTopNodeTrans = this.RegistCompent<RectTransform>("leftTopNode");
        RectTransform rightTopNodeTrans = this.RegistCompent<RectTransform>("rightTopNode");
        RectTransform centerNodeTrans = this.RegistCompent<RectTransform>("centerNode");
        RectTransform bottomNodeTrans = this.RegistCompent<RectTransform>("bottomNode");
        RectTransform leftExpandNodeTrans = this.RegistCompent<RectTransform>("leftExpandNode");
        RectTransform btnsTrans = this.RegistCompent<RectTransform>("bottomNode/btns");

        Vector3 leftTopNodeV3 = leftTopNodeTrans.anchoredPosition3D;
        Vector3 rightTopNodeV3 = rightTopNodeTrans.anchoredPosition3D;
        Vector3 centerNodeV3 = centerNodeTrans.anchoredPosition3D;
        Vector3 bottomNodeV3 = bottomNodeTrans.anchoredPosition3D;
        Vector3 leftExpandNodeV3 = leftExpandNodeTrans.anchoredPosition3D;
        Vector3 btnsV3 = btnsTrans.anchoredPosition3D;
        //水滴屏
        if (Util.Flag_ExternScreen())
        {
            var leftTopNodeExternY = -69f;
            var rightTopNodeExternY = -228f;
            var centerNodeExternY = -58f;
            var bottomNodeExternY = 106f;
            var leftExpandNodeExternY = -512f;
            var btnsTransExternY = -268f;

            leftTopNodeV3.y = leftTopNodeExternY;
            rightTopNodeV3.y = rightTopNodeExternY;
            centerNodeV3.y = centerNodeExternY;
            bottomNodeV3.y = bottomNodeExternY;
            leftExpandNodeV3.y = leftExpandNodeExternY;
            btnsV3.y = btnsTransExternY;
        }
        else
        {
            //非水滴屏
            var leftTopNodeNotExternY = -9f;
            var rightTopNodeNotExternY = -121f;
            var centerNodeNotExternY = 0f;
            var bottomNodeNotExternY = 28f;
            var leftExpandNodeNotExternY = -388f;
            var btnsNotTransExternY = -216f;

            leftTopNodeV3.y = leftTopNodeNotExternY;
            rightTopNodeV3.y = rightTopNodeNotExternY;
            centerNodeV3.y = centerNodeNotExternY;
            bottomNodeV3.y = bottomNodeNotExternY;
            leftExpandNodeV3.y = leftExpandNodeNotExternY;
            btnsV3.y = btnsNotTransExternY;
        }
        leftTopNodeTrans.anchoredPosition3D = leftTopNodeV3;
        rightTopNodeTrans.anchoredPosition3D = rightTopNodeV3;
        centerNodeTrans.anchoredPosition3D = centerNodeV3;
        bottomNodeTrans.anchoredPosition3D = bottomNodeV3;
        leftExpandNodeTrans.anchoredPosition3D = leftExpandNodeV3;
        btnsTrans.anchoredPosition3D = btnsV3;

        _playerMoneyText = this.RegistCompent<Text>("leftTopNode/img_gold_res_bg/Text_gold_num");
        _earningsText = this.RegistCompent<Text>("leftTopNode/img_gold_res_bg/Text_earn_speed");
        _diamondText = this.RegistCompent<Text>("leftTopNode/img_diamond_res_bg/Text_diamond_num");
        _diamondIconTrans = this.RegistCompent<RectTransform>("leftTopNode/img_diamond_res_bg/img_icon_diamond");
        MoneyIconTrans = this.RegistCompent<RectTransform>("leftTopNode/img_gold_res_bg/img_icon_gold");

        img_diamond_res_bg = this.RegistCompent<RectTransform>("leftTopNode/img_diamond_res_bg");
        img_money_res_bg = this.RegistCompent<RectTransform>("leftTopNode/img_gold_res_bg");

        ExtendTool.SetText(this.RegistCompent<Text>("centerNode/btnFight/Text"), "play");
        // RegistBtnAndClick returns the Button and wires the handler, which receives a string
        // argument.
        _btnOneKeyBuy = RegistBtnAndClick("bottomNode/btns/btnOneKeyBuy", onBtnOneKeyBuy);
        _btnDisOneKeyBuyTrans = this.RegistCompent<Transform>("bottomNode/btns/btnOneKeyBuy/dis");
        _btnDisOneKeyBuyTrans.gameObject.SetActive(false);
        _btnTrash = this.RegistCompent<Image>("bottomNode/btns/btnTrash");

        _btnShop = RegistBtnAndClick("bottomNode/btns/btnShop", onBtnShop);
        ExtendTool.SetText(this.RegistCompent<Text>("bottomNode/btns/btnShop/spinRedPoint/spinRedPoint/text"), "mianfei");
        RegistBtnAndClick("bottomNode/btns/btnSpeed", onBtnSpeedUp);

        // The diamond shop button and the add-diamond icon are registered but hidden at once, so
        // onBtnDiamond cannot be reached from this layout.
        _DiamondBtn = RegistBtnAndClick("leftTopNode/img_diamond_res_bg/moneybutton", onBtnDiamond);
        Image addDiaBtn = this.RegistCompent<Image>("leftTopNode/img_diamond_res_bg/btnAddDiamond");
        _DiamondBtn.gameObject.SetActive(false);
        addDiaBtn.gameObject.SetActive(false);

        _DFBBtnBtn = RegistBtnAndClick("rightTopNode/DFBBtn", onBtnDFBBtn);
        _DFBBtnRedPointImg = this.RegistCompent<Image>("rightTopNode/DFBBtn/DFBRedPoint");
        ExtendTool.SetText(this.RegistCompent<Text>("rightTopNode/DFBBtn/name"), "driftContestTitle");

        _moneyBtn = RegistBtnAndClick("leftTopNode/img_gold_res_bg/moneybutton", onBtnMoney);
        _oneKeyBuyIcon = this.RegistCompent<Image>("bottomNode/btns/btnOneKeyBuy/content/img_gun");
        _oneKeyBuyText = this.RegistCompent<Text>("bottomNode/btns/btnOneKeyBuy/content/text_price");
        _btnFight = RegistBtnAndClick("centerNode/btnFight", onBtnFight);
        _btnEndless = this.RegistBtnAndClick("centerNode/btnEndless", onBtnEndless);
        //比赛按钮
        m_btnMatchBtn = RegistBtnAndClick("centerNode/btnMatch", OnBtnMatchClick);

        ExtendTool.SetText(this.RegistCompent<Text>("centerNode/btnMatch/content/Text"), "matchTitle");
        ExtendTool.SetText(this.RegistCompent<Text>("centerNode/btnMatch/disGroup/Text"), "matchTitle");
        int matchEndlessOpenNum = Excel_Conf.GetConfigIntValue(Excel_Conf.matchOpen);
        ExtendTool.SetText(this.RegistCompent<Text>("centerNode/btnMatch/disGroup/unlock"), "endlessCondition", matchEndlessOpenNum);

        m_btnMatchText = this.RegistCompent<Text>("centerNode/btnMatch/content/LevelText");
        m_btnMatchContentTrans = this.RegistCompent<Transform>("centerNode/btnMatch/content");
        m_btnMatchDisGroupTrans = this.RegistCompent<Transform>("centerNode/btnMatch/disGroup");

        _earningTextUpAni = this.RegistCompent<Animator>("bottomNode/ShowLabel/earningslabel");
        _earningTrans = _earningTextUpAni.transform;
        _earningTrans.gameObject.SetActive(false);
        _ShopText = this.RegistCompent<Text>("bottomNode/btns/btnShop/ShopText");
        ExtendTool.SetText(_ShopText, "Shop");

        _SpeedUpText = this.RegistCompent<Text>("bottomNode/btns/btnSpeed/ShopText");
        // NewCarRoot is found in the scene by name, not under this page; the showcase car is
        // parented there.
        m_CarRoot = GameObject.Find("NewCarRoot").transform;
        m_leftExpandNode = this.RegistCompent<Transform>("leftExpandNode");
        m_LevelText = this.RegistCompent<Text>("centerNode/btnFight/LevelText");
        m_AdsText = this.RegistCompent<Text>("rightTopNode/AdsBtn/time");
        ExtendTool.SetText(m_AdsText, "Ads");
        m_RankText = this.RegistCompent<Text>("rightTopNode/RankBtn/time");
        ExtendTool.SetText(m_RankText, "Rank");
        m_BuffText = this.RegistCompent<Text>("leftTopNode/BUFF/value");
        m_SpeedBuffText = this.RegistCompent<Text>("leftTopNode/SpeedBUFF/value");
        m_AdsBtn = RegistBtnAndClick("rightTopNode/AdsBtn", onBtnAds);

        m_RankBtn = RegistBtnAndClick("rightTopNode/RankBtn", onBtnRank);
        m_SpinBtn = RegistBtnAndClick("rightTopNode/SpinBtn", onBtnSpin);
        m_MemberBtn = RegistBtnAndClick("rightTopNode/MemberBtn", onMemberBtn);
        ExtendTool.SetText(this.RegistCompent<Text>("rightTopNode/SpinBtn/time"), "freespin_title");

        m_ChangeCarBtn = RegistBtnAndClick("leftExpandNode/ChangeCarBtn", onBtnChangeCar);
        Image btnChangeHandler = this.RegistCompent<Image>("leftExpandNode/ChangeCar");
        // Plain images get click handling through EventTriggerListener, whose callbacks take the
        // clicked GameObject.
        EventTriggerListener.Get(btnChangeHandler.gameObject).onClick = onBtnChangeHandler;
        m_FreeCars = this.RegistCompent<Image>("leftExpandNode/FreeCars");
        EventTriggerListener.Get(m_FreeCars.gameObject).onClick = OnFreeCars;
        m_FreeCars.gameObject.SetActive(false);

        m_SpinRedPoint = this.RegistCompent<Image>("rightTopNode/SpinBtn/spinRedPoint/spinRedPoint");
        ExtendTool.SetText(this.RegistCompent<Text>("rightTopNode/SpinBtn/spinRedPoint/spinRedPoint/text"), "mianfei");
        m_ShopRedPoint = this.RegistCompent<Image>("bottomNode/btns/btnShop/spinRedPoint/spinRedPoint");
        m_ShopDiscountRedPoint = this.RegistCompent<Image>("bottomNode/btns/btnShop/dot");

        m_GoldEffectObj = this.RegistCompent<RectTransform>("GoldEffect").gameObject;
        m_GoldEffectObj.SetActive(false);

        m_LvExpSlider = this.RegistCompent<Slider>("leftTopNode/img_LvExp_res_bg/Slider");
        m_LvText = this.RegistCompent<Text>("leftTopNode/img_LvExp_res_bg/Level");
        m_MaxText = this.RegistCompent<Text>("leftTopNode/img_LvExp_res_bg/maxText");
        ExtendTool.SetText(m_MaxText, "LevelMax");

        m_EndlessContentTrans = this.RegistCompent<Transform>("centerNode/btnEndless/content");
        m_EndlessNumText = this.RegistCompent<Text>("centerNode/btnEndless/content/Num");
        m_EndlessNameText = this.RegistCompent<Text>("centerNode/btnEndless/content/Text");
        ExtendTool.SetText(m_EndlessNameText, "endlessTitle");
        m_EndlessUnlockText = this.RegistCompent<Text>("centerNode/btnEndless/disGroup/unlock");
        m_RecordText = this.RegistCompent<Text>("centerNode/btnEndless/content/RecordText");

        m_endlessDisTrans = this.RegistCompent<Transform>("centerNode/btnEndless/disGroup");
        m_DisEndlessNameText = this.RegistCompent<Text>("centerNode/btnEndless/disGroup/Text");
        ExtendTool.SetText(m_DisEndlessNameText, "endlessTitle");
        m_ScreencapBtn = RegistBtnAndClick("leftExpandNode/ScreencapBtn", OnScreencapClick);
        RawImage rawImageBtn = this.RegistCompent<RawImage>("leftExpandNode/RawModelImage");
        EventTriggerListener.Get(rawImageBtn.gameObject).onClick = OnClickRawModelImage;
    }
    private void OnClickRawModelImage(GameObject go)
    {
        CarModelMgr.GetInstance().PlayHuDong();
    }
    /// <summary>
    /// The match mode needs IMapLevel of at least matchOpen + 1. For example, with matchOpen 5,
    /// level 6 is required and the tip shows 5. Once unlocked, an AI race starts and this page
    /// closes.
    /// </summary>
    private void OnBtnMatchClick(string obj)
    {
        int iMapLevel= Global.gPlayerData.IMapLevel;
		int matchEndlessOpenNum = Excel_Conf.GetConfigIntValue(Excel_Conf.matchOpen);
		if (iMapLevel < matchEndlessOpenNum + 1)
		{
			TipsMgr.GetInstance().ShowTips("endlessCondition", matchEndlessOpenNum);
			return;
		}
        RaceMgr.Inst.StartAINormal();
        PageMgr.ClosePage<UIGameMain>();
    }
    private void OnScreencapClick(string obj)
    {
        PageMgr.ShowPage<UIScreencapWebView>();
    }
    private void onBtnDFBBtn(string obj)
    {
        PageMgr.ShowPage<UICarModel>();
    }
    private void OnBtnEndless(string obj)
    {

    }
    private void onMemberBtn(string obj)
    {
    }

    private void onBtnSpin(string obj)
    {
        PageMgr.ShowPage<UIWheelsurf>();
    }
    private void onBtnChangeHandler(GameObject go)
    {
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false);
        onBtnChangeCar(null);
    }
    /// <summary>
    /// Claiming the airdrop zeroes FreeBonusTime, hides the icon and opens the bonus page.
    /// </summary>
    private void OnFreeCars(GameObject go)
    {
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false);
        Global.gPlayerData.FreeBonusTime = 0;
        m_FreeCars.gameObject.SetActive(false);
        PageMgr.ShowPage<UIFreeBonus>();
    }

    /// <summary>
    /// At exactly open_airDrop_level the icon shows when FreeBonusTime is 0 or less, and
    /// isShowAirDrop is set. At any other level, including below it, the icon shows only when
    /// FreeBonusTime is exactly 0. Showing the icon always restarts its ShowFreeBonusTime window.
    /// </summary>
    private void RefreshFreeCar()
    {
        int openLevel = Util.Str2Int(TableMgr.GetInstance().GetConfDesc(Excel_Conf.open_airDrop_level).Value);
        int showTime = Excel_Conf.GetConfigIntValue(Excel_Conf.ShowFreeFounsTime);
        if (Global.gPlayerData.iPlayerLv == openLevel)
        {
            if (Global.gPlayerData.FreeBonusTime <= 0)
            {
                Global.gPlayerData.ShowFreeBonusTime = showTime;
                m_FreeCars.gameObject.SetActive(true);
                Global.gPlayerData.isShowAirDrop = true;
            }
            else
            {
                m_FreeCars.gameObject.SetActive(false);
            }
        }
        else
        {
            if (Global.gPlayerData.FreeBonusTime == 0)
            {
                Global.gPlayerData.ShowFreeBonusTime = showTime;
                m_FreeCars.gameObject.SetActive(true);
            }
            else
            {
                m_FreeCars.gameObject.SetActive(false);
            }
        }
    }
    private void onBtnChangeCar(string obj)
    {
        PageMgr.ShowPage<UISelectCar>();
    }

    private void onBtnTask(string obj)
    {
        PageMgr.ShowPage<UITask>();
    }

    private void onBtnLogin(string obj)
    {
        PageMgr.ShowPage<UISignIn>();
    }

    private void onBtnRank(string obj)
    {
        PageMgr.ShowPage<UIRank>();
    }

    private void onBtnAds(string obj)
    {

    }

    private IEnumerator StartSendEvent()
    {
        yield return new WaitForSeconds(1.5f);
        var tipContent = @"发送事件完成！";

        TipsMgr.GetInstance().ShowTips(tipContent);
    }

    private void onAdColse()
    {
        Debugger.Log("onAdColse");
    }

    private void onBtnSettings(string obj)
    {
        PageMgr.ShowPage<UISettings>();
    }
    /// <summary>
    /// Replaces the showcase car: it destroys the old model, loads desc.model, parents it under
    /// NewCarRoot on the UICar layer, scales it by uiScale and faces it to yaw 270. That angle is
    /// the top of the LightStart band, so lighting starts in sequence. A single pass over the child
    /// transforms picks up the light nodes by name and attaches the trail effect.
    /// </summary>
    private void loadCarModel()
    {
        rotationSpeed = 24;
        int newCarId = Global.gPlayerData.iCurUsedCarId;
        if (m_CarModel != null)
        {
            GameObject.Destroy(m_CarModel);
            m_CarModel = null;
        }
        CarDesc desc = TableMgr.GetInstance().GetCarDesc(newCarId);
        m_CarModel = ResourceMgr.LoadCar(desc.model);
        m_CarModel.transform.SetParent(m_CarRoot.transform);
        //车的层
        ExtendTool.ChangeLayer(m_CarModel, LayerMask.NameToLayer("UICar"));
        m_CarModel.transform.localPosition = Vector3.zero;
        m_CarModel.transform.localScale = new Vector3(desc.uiScale, desc.uiScale, desc.uiScale);
        m_CarModel.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
        Transform[] list = m_CarModel.GetComponentsInChildren<Transform>();
        for (int x = 0; x < list.Length; x++)
        {
            if (list[x].name == "Light_R")
            {
                Light_R = list[x];
            }
            else if (list[x].name == "Light_L")
            {
                Light_L = list[x];
            }
            else if (list[x].name == "Light_R_back")
            {
                Light_Back_R = list[x];
            }
            else if (list[x].name == "Light_L_back")
            {
                Light_Back_L = list[x];
            }
            else if (list[x].name == "texiaoguadian")
            {
                PlayEffect.PlayGameEffect("car_weiqi", new Vector3(0, 0, 0), Vector3.forward, list[x].gameObject);
            }
        }
    }
    private void onBtnMoney(string obj)
    {
       
    }

    private void onBtnDiamond(string obj)
    {
        if (UIDiamondShopMgr.GetInstance().GetShopList().Count > 0)
        {
            PageMgr.ShowPage<UIDiamondShop>();
        }
    }

    /// <summary>
    /// Starts a normal race and closes this page; Active and Hide handle the visit hooks.
    /// </summary>
    private void onBtnFight(string obj)
    {
        RaceMgr.Inst.StartNormal();
        PageMgr.ClosePage<UIGameMain>();
    }
    /// <summary>
    /// Endless mode needs IMapLevel of at least endlessOpen + 1 and at least one ticket in
    /// iCurEndlessNum. Without a ticket the ticket page opens. The enter_endless analytics event is
    /// sent only for the China area.
    /// </summary>
    private void onBtnEndless(string obj)
    {
        int iMapLevel = Global.gPlayerData.IMapLevel;
        int endlessOpenNum = Excel_Conf.GetConfigIntValue(Excel_Conf.endlessOpen);
        if (iMapLevel < endlessOpenNum + 1)
        {
            TipsMgr.GetInstance().ShowTips("endlessCondition", endlessOpenNum);
            return;
        }
        if (Global.gPlayerData.iCurEndlessNum > 0)
        {
            if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.enter_endless);
            }
            RaceMgr.Inst.StartEndless();
            PageMgr.ClosePage<UIGameMain>();
            ThirdPartNotifacation.SendEndLessTime();
        }
        else
        {
            PageMgr.ShowPage<UIGetTicket>();
        }
    }

    private void onBtnShop(string obj)
    {
        PageMgr.ShowPage<UIShop>();
    }

    private void onBtnSpeedUp(string obj)
    {
        PageMgr.ShowPage<UISpeed>();
    }

    /// <summary>
    /// The price is fixed before the CreateCar broadcast, and money is spent only when the callback
    /// returns a placed item. A null item means the garage is full and shows a tip. When the
    /// balance is short, only the sound plays.
    /// </summary>
    private void onBtnOneKeyBuy(string obj)
    {
        decimal moneyData = PowerUpMgr.getShopPirce(_curGunId) * (decimal)(1 - ShopMgr.GetInstance().GetOtherShopBuff(ShopItemEffectType.Discount));
        SoundMgr.GetInstance().Play2DSound(AudioType.BuyCar, false);
        if (Global.gPlayerData.nOwnMoney >= moneyData)
        {
            EventManager.Trigger<int, Action<CarItem>>("CreateCar", _curGunId, item =>
            {
                if (item != null)
                {
                    Global.gPlayerData.ConsumeMoney(moneyData);
                    // The pre-increment and the assignment target the same element, so the net
                    // effect is one more purchase of this car id.
                    Global.gPlayerData.buyCarsNum[_curGunId - 1] = ++Global.gPlayerData.buyCarsNum[_curGunId - 1];
                    // After a purchase the offer is recomputed, since buy counts can change which
                    // car is most cost-effective.
                    RefreshBuyGunBtn(PowerUpMgr.getMostCostEffectiveCar());
                    ServerMgr.GetInstance().SendServerCarBuyNumList();
                    if (m_CreateLastItem != null)
                    {
                        m_CreateLastItem.GunIconGameObject.transform.localScale = Vector3.one;
                    }
                    float number = 0;
                    float endValues = 1.05f;
                    float duration = 0.2f;
                    tweenBuyCar = DOTween.To(() => number, x => number = x, endValues, duration);
                    tweenBuyCar.SetEase(Ease.InSine);
                    Vector3 vec = Vector3.zero;
                    // vec is captured by both tween callbacks, and number carries over from 1.05
                    // into the second tween, so the icon grows to 1.05 and then eases back to 1.
                    tweenBuyCar.OnUpdate(() =>
                    {
                        vec.x = vec.y = vec.z = number;
                        item.GunIconGameObject.transform.localScale = vec;
                    });
                    tweenBuyCar.OnComplete(() =>
                    {
                        float end = 1f;
                        tweenBuyCar1 = DOTween.To(() => number, x => number = x, end, duration);
                        tweenBuyCar1.SetEase(Ease.InSine);
                        tweenBuyCar1.OnUpdate(() =>
                        {
                            vec.x = vec.y = vec.z = number;
                            item.GunIconGameObject.transform.localScale = vec;
                        });
                    });
                    PowerUpMgr.CheckNeedShowBuyCarFreeLevelUp(item);
                    if (GuideMgr.Fourth != null)
                    {
                        GuideMgr.Fourth(m_MergeCarMgr.IsHaveSameGunIdItem());
                    }
                    m_CreateLastItem = item;
                }
                else
                {
                    TipsMgr.GetInstance().ShowTips("GarageFull");
                }
            });
        }
    }

    private void CreateCar(CarItem item)
    {
    }

    private void BeginDragCar()
    {

    }

    /// <summary>
    /// The step guide is held back while the offline reward page is open; CloseUIOfflineMoney calls
    /// JudgeGuide when it closes. RefreshEndlessNum runs before RefreshEndlessBtnState so the
    /// button shows the day's reset ticket count.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        if (!isShowOffLineMoney)
        {
            JudgeGuide();
        }
        RefreshShowGoldEffect();
        RefreshEndlessNum();
        RefreshEndlessBtnState();
        RefreshMatchBtnState();
    }
    /// <summary>
    /// Resumes the speed-up label timer if time remains, re-evaluates the airdrop icon and the
    /// money label, shows any offline reward deferred during a race, and, until the trash guide is
    /// done, routes screen taps to OnScreenClick.
    /// </summary>
    public override void Active()
    {
        base.Active();
        isActive = true;
        if (Global.gPlayerData.speedUp != null && Global.gPlayerData.speedUp.durationTime > 0f)
        {
            SpeedUp();
        }
        RefreshFreeCar();
        InitOwnMoneyText();
        //金币和钻石的动画
        EventManager.Add<MoneyType>("MoneyEffectPlayUpdate", MoneyEffectPlayUpdate);

        PageMgr.ShowPage<UIbroadside>();
        if (m_OffLineTime > 0)
        {
            ShowOffLinePanel(m_OffLineTime);
            m_OffLineTime = -1;
        }
        CarModelMgr.GetInstance().ShowCarModel();
        if (!Global.gPlayerData.IsCompleteTrashGuide)
        {
            TouchTool.GetInstance().SetDelegete(OnScreenClick);
        }
    }
    
    private void MoneyEffectPlayUpdate(MoneyType type)
    {
        if (type == MoneyType.Diamond)
        {
            PlayDiamondIconScaleAnimation();
        }
        else
        {
            PlayMoneyIconScaleAnimation();
        }
    }
    /// <summary>
    /// The running punch is killed and the scale reset before each new punch so fast repeats do not
    /// compound. The punch lasts 0.2 seconds and scale returns to 1 when it completes.
    /// </summary>
    public void PlayDiamondIconScaleAnimation()
    {
        if (diamondScale != null)
        {
            diamondScale.Kill();
            _diamondIconTrans.transform.localScale = Vector3.one;
        }
        diamondScale = _diamondIconTrans.transform.DOPunchScale(diamondTextValue, 0.2f).OnComplete(() =>
        {
            _diamondIconTrans.transform.localScale = Vector3.one;
        });
    }
    public void PlayMoneyIconScaleAnimation()
    {
        if (moneyScale != null)
        {
            moneyScale.Kill();
            MoneyIconTrans.transform.localScale = Vector3.one;
        }
        moneyScale = MoneyIconTrans.transform.DOPunchScale(diamondTextValue, 0.2f).OnComplete(() =>
        {
            MoneyIconTrans.transform.localScale = Vector3.one;
        });
    }
    /// <summary>
    /// Opens any unopened box that holds a car, hides the car model and side page, removes the tap
    /// hook and closes a showing trash guide page.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        isActive = false;
        OpenBox();
        CarModelMgr.GetInstance().HideCarModel();
        PageMgr.ClosePage<UIbroadside>();
      
        TouchTool.GetInstance().SetDelegete(null);
        if (GuideMgr.TrashGuide != null)
        {
            PageMgr.ClosePage<UIGuide>();
        }
    }

    /// <summary>
    /// A slot qualifies only if its box is still closed and it has a positive GunId.
    /// </summary>
    private void OpenBox()
    {
        for (int i = 0; i < m_MergeCarMgr._curArrItem.Count; i++)
        {
            if (!m_MergeCarMgr._curArrItem[i].CarBoxIsOpen && m_MergeCarMgr._curArrItem[i].GunId > 0)
            {
                m_MergeCarMgr._curArrItem[i].OpenBoxCar();
            }
        }
    }


    /// <summary>
    /// The gold effect is visible exactly while Money5Time is positive; the labels are recomputed
    /// because the 5x factor changes the income multiplier.
    /// </summary>
    private void RefreshShowGoldEffect()
    {
        m_GoldEffectObj.SetActive((Global.gPlayerData.Money5Time > 0f));
        setEarningsText();
        UpdateCarItemEarnings();
    }

    /// <summary>
    /// Only slots holding a car with a positive id recompute their own earnings label.
    /// </summary>
    private void UpdateCarItemEarnings()
    {
        for (int i = 0; i < m_MergeCarMgr._curArrItem.Count; i++)
        {
            if (m_MergeCarMgr._curArrItem[i].IsHaveCars && m_MergeCarMgr._curArrItem[i].GunId > 0)
            {
                m_MergeCarMgr._curArrItem[i].UpdateEarnings();
            }
        }
    }


    private void InitAllRedPoint()
    {
        RefreshSpinRedPoint();
        RefreshLoginRedPoint();
        RefreshTaskRedPoint();
        RefreshShopRedPoint();
        RefreshShopDiscountRedPoint();
        RefreshDFBBtnRedPoint();
    }

    /// <summary>
    /// Shown only when at least one free spin is stored and LoadingMgr allows the video button.
    /// </summary>
    private void RefreshSpinRedPoint()
    {
        bool isShow = Global.gPlayerData.SpinRewardNum > 0
             && LoadingMgr.Inst.IsShowVideoBtn;
        m_SpinRedPoint.gameObject.SetActive(isShow);
    }

    private void RefreshLoginRedPoint()
    {
    }

    private void RefreshTaskRedPoint()
    {
    }

    /// <summary>
    /// Needs a finished free-get wait, a bonusCar_level other than -1 on the highest unlocked car,
    /// and the video button allowed. The free-car dot and the discount dot share the shop button:
    /// this one hides the discount dot, and RefreshShopDiscountRedPoint yields to it.
    /// </summary>
    private void RefreshShopRedPoint()
    {
        CarDesc desc = TableMgr.GetInstance().GetCarDesc(Global.gPlayerData.iMaxLockedCarId);
        bool isShow = Global.gPlayerData.fFreeGetCarTime == 0 && desc.bonusCar_level != -1 && LoadingMgr.Inst.IsShowVideoBtn;
        m_ShopRedPoint.gameObject.SetActive(isShow);
        if (isShow)
        {
            m_ShopDiscountRedPoint.gameObject.SetActive(false);
        }
    }

    private void RefreshShopDiscountRedPoint()
    {
        bool isShow = ShopMgr.GetInstance().IsShowDiscountRedPoint();
        m_ShopDiscountRedPoint.gameObject.SetActive(ServerMgr.GetInstance().LoginData != null && isShow && !m_ShopRedPoint.gameObject.activeSelf);
    }
    /// <summary>
    /// join_count is clamped into the array's range before indexing. For example, with [1,2,3], a
    /// join_count of 5 uses 3 and -1 uses 1. The dot shows when join_state is 0 and iAdCoin is at
    /// least that amount.
    /// </summary>
    private void RefreshDFBBtnRedPoint()
    {
        if (DailyCardNumArr == null)
        {
            DailyCardNumArr = Util.Str2IntArray(Excel_Conf.GetConfigStringValue(Excel_Conf.DailyCardNum), ',');
        }
        int playCount = Global.gPlayerData.join_count;
        if (playCount <= 0)
        {
            playCount = 0;
        }
        else if (playCount >= DailyCardNumArr.Length - 1)
        {
            playCount = DailyCardNumArr.Length - 1;
        }
        int curCount = DailyCardNumArr[playCount];
        bool isShow = UniWebViewMgr.GetInstance().join_state == 0 && !(Global.gPlayerData.iAdCoin < curCount);
        _DFBBtnRedPointImg.gameObject.SetActive(isShow);
    }
    /// <summary>
    /// At or above RoleLevelMax the bar is full and the max label shows. Otherwise the fill is exp
    /// / level_up_exp, for example 30 / 120 = 0.25. The model button is re-checked because its
    /// unlock depends on player level.
    /// </summary>
    private void RefreshLvExpSlider()
    {
        int RoleLevelMax = Excel_Conf.GetConfigIntValue(Excel_Conf.RoleLevelMax);
        if (Global.gPlayerData.iPlayerLv >= RoleLevelMax)
        {
            m_MaxText.gameObject.SetActive(true);
            m_LvExpSlider.value = 1f;
        }
        else
        {
            m_MaxText.gameObject.SetActive(false);
            UserLevelDataDesc userLevelDataDesc = TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv);
            m_LvExpSlider.value = (float)Global.gPlayerData.iPlayerExp / (float)userLevelDataDesc.level_up_exp;
        }
        OpenCarModel();
        m_LvText.text = Global.gPlayerData.iPlayerLv.ToString();
    }
    /// <summary>
    /// Run on level-up. It shows the spin button from open_spin_level upward, keeps the member
    /// button hidden, and re-checks the model button and the airdrop icon, both of which depend on
    /// level.
    /// </summary>
    private void RefreshRoleLevelOpen()
    {
        int roleLevel = Global.gPlayerData.iPlayerLv;
        int roleLevelOpenSpin = Util.Str2Int(TableMgr.GetInstance().GetConfDesc(Excel_Conf.open_spin_level).Value);
        m_SpinBtn.gameObject.SetActive(roleLevel >= roleLevelOpenSpin);

        m_MemberBtn.gameObject.SetActive(false);
        OpenCarModel();
        RefreshFreeCar();
    }

    /// <summary>
    /// On the first Refresh of a new calendar day, tickets reset to endlessNums and are reported to
    /// the server. LastOffLineTime is set to now, which offline-time calculations also read.
    /// </summary>
    private void RefreshEndlessNum()
    {
        if (Global.gPlayerData.LastOffLineTime.Date != System.DateTime.Now.Date)
        {
            Global.gPlayerData.LastOffLineTime = System.DateTime.Now;
            Global.gPlayerData.iCurEndlessNum = Excel_Conf.GetConfigIntValue(Excel_Conf.endlessNums);
            ServerMgr.GetInstance().SendServerDistanceRaceNum();
        }
    }
    /// <summary>
    /// Shares the endlessOpen + 1 gate with onBtnEndless. When unlocked it shows tickets as
    /// current/daily and the best distance; otherwise it shows the greyed group with the unlock
    /// condition.
    /// </summary>
    private void RefreshEndlessBtnState()
    {
        int iMapLevel = Global.gPlayerData.IMapLevel;
        int endlessNums = Excel_Conf.GetConfigIntValue(Excel_Conf.endlessNums);
        int endlessOpenNum = Excel_Conf.GetConfigIntValue(Excel_Conf.endlessOpen);
        if (iMapLevel >= endlessOpenNum + 1)
        {
            m_EndlessUnlockText.gameObject.SetActive(false);
            m_endlessDisTrans.gameObject.SetActive(false);
            m_EndlessContentTrans.gameObject.SetActive(true);
            m_EndlessNumText.text = Global.gPlayerData.iCurEndlessNum + "/" + endlessNums;
            RefreshEndlessMaxDistance();
        }
        else
        {
            m_EndlessUnlockText.gameObject.SetActive(true);
            ExtendTool.SetText(m_EndlessUnlockText, "endlessCondition", endlessOpenNum);
            m_endlessDisTrans.gameObject.SetActive(true);
            m_EndlessContentTrans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A distance of 0 or less shows the NoRecord text instead of a formatted value.
    /// </summary>
    private void RefreshEndlessMaxDistance()
    {
        float dis = Global.gPlayerData.iMaxEndlessDistance;
        if (dis <= 0)
        {
            ExtendTool.SetText(m_RecordText, "NoRecord");
        }
        else
        {
            m_RecordText.FormatDistance(dis);
        }
    }

    /// <summary>
    /// Expose the diamond and gold bar backgrounds to other code through the page instance.
    /// </summary>
    public RectTransform DiamondTrans
    {
        get
        {
            return img_diamond_res_bg;
        }
    }
    public RectTransform MoneyTrans
    {
        get
        {
            return img_money_res_bg;
        }
    }

    /// <summary>
    /// Uses the same matchOpen + 1 gate as OnBtnMatchClick, and refreshes the match level label
    /// only when unlocked.
    /// </summary>
    private void RefreshMatchBtnState()
    {
        int iMapLevel = Global.gPlayerData.IMapLevel;
        int matchOpenNum = Excel_Conf.GetConfigIntValue(Excel_Conf.matchOpen);
        if (iMapLevel >= matchOpenNum + 1)
        {
            m_btnMatchDisGroupTrans.gameObject.SetActive(false);
            m_btnMatchContentTrans.gameObject.SetActive(true);
            ChangeMatchMapLevel();
        }
        else
        {
            m_btnMatchDisGroupTrans.gameObject.SetActive(true);
            m_btnMatchContentTrans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A positive CarModelUseId means a model was chosen earlier, so it is rebuilt on entry.
    /// </summary>
    private void InitCarModel()
    {
        if (Global.gPlayerData.CarModelUseId > 0)
        {
            CarModelMgr.GetInstance().CreateCarModel();
        }
    }
    #region 丢垃圾桶引导

    /// <summary>
    /// m_IntervalTime spaces the checks 2 seconds apart, m_CheckTrashGuideTime is the cooldown
    /// after a guide ends, and m_ScreenDownTime is the last tap, which starts idle time.
    /// </summary>
    private float m_IntervalTime;
    private float m_CheckTrashGuideTime;//丢垃圾桶引导检查间隔
    private DateTime m_ScreenDownTime = DateTime.Now;
    private List<GameObject> TrashObjList = new List<GameObject>();

    /// <summary>
    /// 点击屏幕
    /// </summary>
    private void OnScreenClick()
    {
        // Any tap ends a showing trash guide, which starts the cooldown, and restarts the idle
        // clock.
        EndTrashGuide();
        m_ScreenDownTime = DateTime.Now;
    }
    /// <summary>
    /// 判断是否全部都是一样的物品
    /// </summary>
    /// <param name="deltaTime"></param>
    private void UpdateJudgeAllCarDifference(float deltaTime)
    {
        // Every 2 seconds it runs through its conditions: TrashGuideOpenLevel reached, no trash
        // guide running, cooldown at 0, and no tap for TrashGuideShowTime. For example, with 10
        // seconds, a last tap at t passes at the check near t + 12. Only then is
        // IsAllCarDifference asked for the car to point at, which the guide uses together with the
        // bin.
        if (Global.gPlayerData.IsCompleteTrashGuide)
        {
            return;
        }
        if (isShowOffLineMoney)
        {
            return;
        }
        m_IntervalTime += deltaTime;
        //检测条件的间隔时间更新
        if (m_CheckTrashGuideTime > 0)
        {
            m_CheckTrashGuideTime -= deltaTime;
            if (m_CheckTrashGuideTime <= 0)
            {
                m_CheckTrashGuideTime = 0;
            }
        }
        if (m_IntervalTime >= 2)
        {
            m_IntervalTime = 0;
            //解锁条件
            int openLevel = Excel_Conf.GetConfigIntValue(Excel_Conf.TrashGuideOpenLevel);
            //点击屏幕时间条件
            int showTime = Excel_Conf.GetConfigIntValue(Excel_Conf.TrashGuideShowTime);
            if (Global.gPlayerData.iPlayerLv >= openLevel && GuideMgr.TrashGuide == null && m_CheckTrashGuideTime == 0)
            {
                if ((DateTime.Now - m_ScreenDownTime).TotalSeconds >= showTime)
                {
                    CarItem item = m_MergeCarMgr.IsAllCarDifference();
                    if (item != null)
                    {
                        GuideMgr.Inst.InitTrashGuide();
                        TrashObjList.Clear();
                        TrashObjList.Add(item.gameObject);
                        TrashObjList.Add(_btnTrash.gameObject);
                        GuideMgr.TrashGuide(TrashObjList);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 结束引导
    /// </summary>
    private void EndTrashGuide()
    {
        // Acts only after the step guide is Complete and before the trash guide is marked done. It
        // ends the guide and starts a TrashGuideCheckTime cooldown before the next check.
        if (!Global.gPlayerData.IsCompleteTrashGuide && Global.gPlayerData.iGuideId == GuideEnum.Complete)
        {
            GuideMgr.Inst.EndTrashGuide();
            m_CheckTrashGuideTime = Excel_Conf.GetConfigIntValue(Excel_Conf.TrashGuideCheckTime);
        }
    }
    /// <summary>
    /// Reattaches the tap hook that Hide removed, but only while the trash guide is still
    /// incomplete.
    /// </summary>
    private void ResetTrashGuide()
    {
        if (!Global.gPlayerData.IsCompleteTrashGuide)
        {
            TouchTool.GetInstance().SetDelegete(OnScreenClick);
        }
    }
    #endregion
}
