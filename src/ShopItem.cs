/*
 * Renders one row of the car shop list and lets the player buy that car with coins or diamonds, or
 * get a free car by watching a rewarded video. Init looks up the child widgets once and wires the
 * buy and video buttons. updateItem takes a zero-based index from the list, stores the car row in
 * carData and its lock state in curState, and then resets and configures the widgets. onBuyClick
 * reads the carData and curState left by the last updateItem, so it depends on that call having
 * run. Purchases go through the "CreateBoxCar" event, and currency is spent only inside its
 * callback, once a car item exists.
 */
using Excel;
using DG.Tweening;
using Game;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店车辆item
/// </summary>
public class ShopItem : ItemCell {

    Text idText;
    Image iconImg;
    Text nameText;

    Button shopButton;		//购买按钮
    Button _VideoBtn;//视频按钮

    Text priceText;
    Image diamondIconImg;

    GameObject m_DiscountObj;
    Text m_ValueText;
    Text m_DiscountText;

    Text m_DescText;
    ShopLockEnum curState;//记录商品状态
    CarDesc carData;

    /// <summary>
    /// One request object is reused for every purchase; it is re-initialised with the current car
    /// ID before each "CreateBoxCar" trigger.
    /// </summary>
    CacheCarData m_CacheCarData = null;
    /// <summary>
    /// These hold the two scale tweens of the purchase pop. The first grows the new car's icon from
    /// 0 to 1.05 over 0.2 s, and the second, started when the first completes, brings it back to 1.
    /// Both are overwritten on each purchase.
    /// </summary>
    DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> tweenCreateBox;
    DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> tweenCreateBox1;
    /// <summary>
    /// The widgets are found by fixed child paths, so a missing child throws here. The discount
    /// badge starts hidden, and only updateItem shows it, for a discounted coin price.
    /// </summary>
    public override void Init(GameObject go) {
        base.Init(go);
        idText = transform.Find("Id").GetComponent<Text>();
        iconImg = transform.Find("Icon").GetComponent<Image>();
        nameText = transform.Find("name").GetComponent<Text>();

        m_DiscountObj = transform.Find("discount").gameObject;
        m_DiscountObj.SetActive(false);
        m_ValueText = transform.Find("discount/value").GetComponent<Text>();
        m_DiscountText = transform.Find("discount/text").GetComponent<Text>();
        m_DiscountText.SetText("Discount");

        shopButton = transform.Find("UIShopButton").GetComponent<Button>();
        shopButton.onClick.AddListener(() => { onBuyClick(); });
        _VideoBtn = transform.Find("UIVideoButton").GetComponent<Button>();
        _VideoBtn.onClick.AddListener(() => { onVideoBtnClick(); });
        priceText = transform.Find("UIShopButton/priceText").GetComponent<Text>();

        m_DescText = transform.Find("descText").GetComponent<Text>();
        m_DescText.SetText("unLock");
        transform.Find("UIVideoButton/priceText").GetComponent<Text>().SetText("mianfei");

        diamondIconImg = transform.Find("UIShopButton/DiamondIcon").GetComponent<Image>();

        m_CacheCarData = new CacheCarData();
    }

    /// <summary>
    /// 按下按钮，播放视频
    /// </summary>
    void onVideoBtnClick() {
        SoundMgr.GetInstance().Play2DSound(AudioType.BuyCar);
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "商店免费车", "商店界面", 0);
        // RewardResut receives the outcome, and StartLoadCallBack logs that the ad was sent.
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
        
    }

    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "商店免费车", "商店界面", 0);
    }

    /// <summary>
    /// 激励视频观看完毕回调
    /// </summary>
    /// <param name="isSuccess"></param>
    void RewardResut(bool isSuccess) {
        if (isSuccess) {
            // On success the free-car cooldown restarts from config. A nonzero fFreeGetCarTime
            // makes updateItem hide the video button.
            Global.gPlayerData.fFreeGetCarTime = Excel_Conf.GetConfigIntValue(Excel_Conf.FreeGetCarTime);
        
            // The free car is the bonusCar_level of the car whose ID is iMaxLockedCarId. That
            // value is a one-based car ID, so bonusCar_level - 1 is the list index used to redraw
            // this row.
            int ID = Global.gPlayerData.iMaxLockedCarId;
            CarDesc carData = Game.TableMgr.GetInstance().GetCarDesc(ID);
            EventManager.Trigger("RefreshFreeGetCar", carData.bonusCar_level);
            EventManager.Trigger("RefreshShopRedPoint");
            updateItem(carData.bonusCar_level - 1);

            if (Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.free_car_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "商店免费车", "商店界面", 0);
            }
        }
        else {
            Debugger.Log("观看购买车视频失败");
        }
    }
	/// <summary>
    /// 按购买按钮
    /// </summary>
	void onBuyClick(){
        SoundMgr.GetInstance().Play2DSound(AudioType.BuyCar);
        //计算当前状态，未解锁则不能购买
        if (curState == ShopLockEnum.Coin)
        {
            // The charge is the shop price times (1 - discount buff). For example, a price of 1000
            // with a 0.2 discount costs 800. updateItem uses the same formula, so the shown and
            // the charged amounts agree while the buff is unchanged.
            decimal moneyData = PowerUpMgr.getShopPirce(carData.ID) * (decimal)(1 - (ShopMgr.GetInstance().GetOtherShopBuff(ShopItemEffectType.Discount)));
            if (Global.gPlayerData.JudgeMoneyIsFull(moneyData))
            {
                // If coins are short, only the sound plays. In the coin state, updateItem has
                // already made the button non-interactable in that case.
                m_CacheCarData.Init(carData.ID, CarBoxType.Type01, false);
                
                // The callback receives null when no box car could be placed, and that case is
                // reported as a full garage. Money is consumed only when an item was created.
                EventManager.Trigger<CacheCarData, Action<CarItem> >("CreateBoxCar", m_CacheCarData, (item)=> {
                    if (item != null)
                    {
                        Global.gPlayerData.ConsumeMoney(moneyData);
                        TipsMgr.GetInstance().ShowTips("BuySucessed");
                        // buyCarsNum is indexed by ID - 1, so car ID 1 uses slot 0. The updated
                        // list is then sent to the server.
                        Global.gPlayerData.buyCarsNum[carData.ID - 1]++;
                        ServerMgr.GetInstance().SendServerCarBuyNumList();
                        EventManager.Trigger("GetCar", carData.level);
                        EventManager.Trigger("RefreshBuyGunBtn", PowerUpMgr.getMostCostEffectiveCar());
                        EventManager.Trigger("RefreshShopCarList");
                        // Both tweens and their update handlers capture number, so the second
                        // tween starts from the 1.05 that the first one reached.
                        float number = 0;

                        tweenCreateBox = DOTween.To(()=> number, x=> number = x, 1.05f, 0.2f);
                        tweenCreateBox.SetEase(Ease.Linear);
                        tweenCreateBox.OnUpdate(() =>
                        {
                            item.GunIconGameObject.transform.localScale = new Vector3(number, number, number);
                            
                        });
                        tweenCreateBox.OnComplete(()=> {
                            tweenCreateBox1 = DOTween.To(() => number, x => number = x, 1, 0.2f);
                            tweenCreateBox1.SetEase(Ease.Linear);
                            tweenCreateBox1.OnUpdate(() => {
                                item.GunIconGameObject.transform.localScale = new Vector3(number, number, number);                           
                            });
                        });
                        PowerUpMgr.CheckNeedShowBuyCarFreeLevelUp(item);
                    }
                    else {
                        TipsMgr.GetInstance().ShowTips("GarageFull");
                    }
                });
            }
        }
        else if(curState == ShopLockEnum.Diamond)
        {
            // Compared with the coin path, the diamond path skips the buyCarsNum count, the server
            // update, the refresh events and the free level-up check. It also shows a tip when the
            // player cannot afford the car.
            int moneyData = carData.buy_diamond;
            if (Global.gPlayerData.JudgeDiamondIsFull(moneyData))
            {
                m_CacheCarData.Init(carData.ID, CarBoxType.Type01, false);

                EventManager.Trigger<CacheCarData, Action<CarItem>>("CreateBoxCar", m_CacheCarData, (item) =>
                {
                    if (item != null)
                    {
                        Global.gPlayerData.ConsumeDiamond(moneyData);
                        TipsMgr.GetInstance().ShowTips("BuySucessed");
                        EventManager.Trigger("GetCar", carData.level);
                        float number = 0;

                        tweenCreateBox = DOTween.To(() => number, x => number = x, 1.05f, 0.2f);
                        tweenCreateBox.SetEase(Ease.Linear);
                        tweenCreateBox.OnUpdate(() =>
                        {
                            item.GunIconGameObject.transform.localScale = new Vector3(number, number, number);

                        });
                        tweenCreateBox.OnComplete(() => {
                            tweenCreateBox1 = DOTween.To(() => number, x => number = x, 1, 0.2f);
                            tweenCreateBox1.SetEase(Ease.Linear);
                            tweenCreateBox1.OnUpdate(() => {
                                item.GunIconGameObject.transform.localScale = new Vector3(number, number, number);
                            });
                        });
                    }
                    else
                    {
                        TipsMgr.GetInstance().ShowTips("GarageFull");
                    }

                });
            }
            else {
                TipsMgr.GetInstance().ShowTips("DiamondUnEnoug");
            }
        }
    }
	
	/// <summary>
	/// index is zero-based into the car table. The displayed ID is index + 1 while carData is
	/// carList[index], so the two match only when the table is ordered by ID starting at 1.
	/// </summary>
	public override void updateItem (int index)
	{
        base.updateItem (index);

		int ID = index + 1;
		idText.text = ID.ToString ();

		
		List<CarDesc> carList = Game.TableMgr.GetInstance().GetCarDescList ();
		carData = carList[index];
        iconImg.sprite = ResourceMgr.LoadSprite("UIAtlas/Shadow/shadow_" + carData.icon);
        
        nameText.SetText(carData.name);

        decimal priceMoney = PowerUpMgr.getShopPirce(carData.ID) * (decimal)(1 - (ShopMgr.GetInstance().GetOtherShopBuff(ShopItemEffectType.Discount)));
		int pricecrystal = carData.buy_diamond;
		int MaxId = Global.gPlayerData.iMaxLockedCarId;
		CarDesc maxcarData = Game.TableMgr.GetInstance().GetCarDesc(MaxId);

		
		// curState is stored so that onBuyClick later acts on the same state this row displays.
		curState = ShopMgr.GetInstance().isShopUnLock(carData.ID);//计算当前状态
        
        //默认显示钻石的ui
        diamondIconImg.gameObject.SetActive(true);
        // Every widget is reset to its default first, so that a row redrawn for a different state
        // keeps no leftovers.
        shopButton.interactable = true;
        shopButton.gameObject.SetActive(true);
        m_DiscountObj.SetActive(false);
        m_DescText.gameObject.SetActive(false);
        iconImg.color = Color.white;

        switch (curState) {
			case ShopLockEnum.Coin:
            diamondIconImg.sprite =  ResourceMgr.LoadSprite ("UIAtlas/Common/money");
            priceText.FormatCoin(priceMoney, 2);
			// The coin button is disabled when the player cannot afford the discounted price.
			shopButton.interactable = (Global.gPlayerData.JudgeMoneyIsFull (priceMoney));

                float discount = ShopMgr.GetInstance().GetOtherShopBuff(ShopItemEffectType.Discount);
                if (discount > 0)
                {
                    m_DiscountObj.SetActive(true);
                    // The buff is a fraction, so 0.2 is shown as "20%".
                    m_ValueText.text = discount * 100 + "%";
                }
                break;

			case ShopLockEnum.Diamond:
            diamondIconImg.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/diamond");
            priceText.FormatCoin(pricecrystal, 2);
			break;

			case ShopLockEnum.UnLock:
            // Locked cars with an ID up to MaxId stay white, and those beyond it are drawn black.
            if (ID <= MaxId)
            {
                iconImg.color = Color.white;
            }
            else
            {                
                iconImg.color = Color.black;
            }
            diamondIconImg.gameObject.SetActive(false);
			priceText.text = string.Empty;
            m_DescText.gameObject.SetActive(true);
			shopButton.interactable = false;
			break;
		}

        // The video button appears only when the cooldown is exactly 0, the max car has a bonus
        // car (bonusCar_level is not -1), and this row is that bonus car. In that case
        // IsShowVideoBtn chooses between the video button and the normal buy button, and the
        // discount badge is hidden. Every other row hides the video button.
        float timeCount = Global.gPlayerData.fFreeGetCarTime;
        if (timeCount == 0)
        {
            if (maxcarData.bonusCar_level != -1)
            {
                if (ID == maxcarData.bonusCar_level)
                {
                    shopButton.gameObject.SetActive(!LoadingMgr.Inst.IsShowVideoBtn);
                    _VideoBtn.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
                    m_DiscountObj.SetActive(false);
                }
                else
                {
                    _VideoBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                _VideoBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            _VideoBtn.gameObject.SetActive(false);
        }
    }
}
