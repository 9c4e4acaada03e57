/*
 * Drives one row of the boost-price list. updateItem binds the row to the table entry at its index
 * and computes the row's coin payout. A click pays that payout and charges the entry's diamond
 * price when the player can afford it; otherwise it shows a tip.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TimeItem : ItemCell
{
    private Text titleText;
    private Text MoneyText;
    private Text DescText;
    private Image icon;
    private Button button;
    private Text priceText;
    /// <summary>
    /// Computed in updateItem, so a click grants the amount from the last refresh, not the earnings
    /// at the moment of the click.
    /// </summary>
    private decimal earnings;

    private BoostPriceDesc data;

    public override void Init(GameObject go)
    {
        base.Init(go);
        titleText = transform.Find("titleText").GetComponent<Text>();
        MoneyText = transform.Find("MoneyText").GetComponent<Text>();
        DescText = transform.Find("DescText").GetComponent<Text>();
        icon = transform.Find("icon").GetComponent<Image>();
        priceText = transform.Find("Button/priceText").GetComponent<Text>();
        button = transform.Find("Button").GetComponent<Button>();
        button.onClick.AddListener(delegate ()
        {//领钱
            onButtonClick();
        });
    }

    private void onButtonClick()
    {
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false);
        // JudgeDiamondIsFull serves as the affordability check here: true grants the coins and
        // charges the diamonds, while false only shows the DiamondUnEnoug tip.
        bool isEnough = Global.gPlayerData.JudgeDiamondIsFull(data.diamond_price);
        //判断钱是否够用
        if (isEnough)
        {
            //增加金币
            Global.gPlayerData.ChangeMoney(earnings);
            Global.gPlayerData.ConsumeDiamond(data.diamond_price);
            //打点
            ThirdPartEventTool.UnitTimeItem(data.boost_id);
            TipsMgr.GetInstance().ShowTips("BuySucessed");
            // Logged after ConsumeDiamond so that iOwnDiamond reports the balance after the
            // purchase.
            ThirdPartAppLogEventTool.SendCostCoins("钻石", Util.GetTranslationStr(data.text_name), data.diamond_price, Global.gPlayerData.iOwnDiamond);
        }
        else
        {
            TipsMgr.GetInstance().ShowTips("DiamondUnEnoug");
        }
    }

    public override void updateItem(int index)
    {
        base.updateItem(index);

        List < BoostPriceDesc > boostPriceDescList= TableMgr.GetInstance().GetBoostPriceDescList();
        if (index >= boostPriceDescList.Count)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);

        data = boostPriceDescList[index];
        titleText.SetText(data.text_name);
        priceText.text = data.diamond_price.ToString();
        //计算金额  每秒收益（包括副车）x1小时
         earnings = PowerUpMgr.getEarnings(UIGameMain.Instance.m_MergeCarMgr._curArrItem);
         // Per-second earnings times 3600 times the entry's hours; for example, 50 per second with
         // time_hour 0.5 gives 50 * 3600 * 0.5 = 90000.
         earnings = earnings * 3600 * (decimal)data.time_hour;
        MoneyText.FormatCoin(earnings);
        DescText.SetText(data.text_desc);
        icon.sprite= ResourceMgr.LoadSprite("UIAtlas/NewMain/"+ data.icon);

    }
}
