/*
 * Free coin popup paid per rewarded ad. Active works out the payout from the current shop price
 * and today's claim count, and shows it. A successful ad pays that amount, raises the count,
 * stamps today's date and then closes the page.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using Tools;


/// <summary>
/// Free-coin offer paid per ad; the payout shrinks the more often it is taken on the same day.
/// </summary>
public class UIFreeMoney : UIPage
{
    private Image icon;
    private Text num;

    /// <summary>
    /// Payout computed in Active and paid unchanged by GetReward.
    /// </summary>
    private decimal money;
    public UIFreeMoney() : base(UIType.PopUp, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIFreeMoney";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registCompents();
    }

    private void registCompents()
    {
        RegistBtnAndClick("Content/CloseBtn", OnCloseClick);
        RegistBtnAndClick("Content/Button", OnVideoClick);
        icon = RegistCompent<Image>("Content/num/icon");
        num = RegistCompent<Text>("Content/num");
        ExtendTool.SetText(RegistCompent<Text>("Content/TitleLabel"), "freecoins");
        ExtendTool.SetText(RegistCompent<Text>("Content/TitleLabel/txt"), "GetFreeCoin");
        ExtendTool.SetText(RegistCompent<Text>("Content/Button/txt"), "mianfei");
    }

    private void OnVideoClick(string obj)
    {
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "免费金币", "免费金币界面");
        ThirdPartMgr.GetInstance().ShowRewardedAd(OnRewardResult, StartLoadCallBack);
    }

    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "免费金币", "免费金币界面");
    }

    void OnRewardResult(bool isSuccess)
    {
        if (isSuccess)
        {
            GetReward();
            PageMgr.ClosePage<UIFreeMoney>();
            ThirdPartAppLogEventTool.SendAdShow("激励视频", "免费金币", "免费金币界面");
        }
    }

    private void GetReward()
    {
        Global.gPlayerData.FreeGetCoinNum++;
        // The date is kept as yyyyMMdd, so the daily reset compares full dates.
        Global.gPlayerData.FreeGetCoinTime = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
        Global.gPlayerData.ChangeMoney(money);
    }

    void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UIFreeMoney>();
    }

    /// <summary>
    /// 获得奖励金币
    /// </summary>
    decimal GetCoinNum()
    {
        int coinTime = Global.gPlayerData.FreeGetCoinTime;
        int nowTime = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
        // A stored date other than today resets the count, so the reduction applies within a
        // single day only.
        if (nowTime != coinTime)
        {
            Global.gPlayerData.FreeGetCoinNum = 0;
        }
        float freeNum = Global.gPlayerData.FreeGetCoinNum;

        // The base payout is the shop price of the car id returned by getShopLockCarId.
        decimal price = PowerUpMgr.getShopPirce(PowerUpMgr.getShopLockCarId());

        // Counts 0 and 1 pay full price, 2 and 3 pay half, and 4 or more pay 30 percent; e.g.
        // count 5 gives reductionNum 2, index 1 and rate 0.3.
        int reductionNum = (int)Math.Floor(freeNum / 2);
        if (reductionNum > 0)
        {
            float[] prices = { 0.5f, 0.3f };
            int index = reductionNum - 1;
            // Clamping keeps every count of 4 and above at the last rate instead of reading past
            // the array.
            index = Math.Min(index, prices.Length - 1);
            var rate = prices[index];
            price *= (decimal)rate;
        }
        return price;
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public override void Active()
    {
        base.Active();
        icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/jinbid");
        // Computed on each show, so a claim lowers the payout shown the next time.
        money = GetCoinNum();
        ExtendTool.FormatCoin(num, money);
    }

    public override void Hide()
    {
        base.Hide();
    }
}
