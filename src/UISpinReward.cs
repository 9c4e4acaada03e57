/*
 * Shows and grants the prize of one spin result. Refresh reads m_data as a 1-based index into the
 * hint table, shows that row's icon and text, and applies the prize according to the row's type.
 * Both buttons only close the page, so the prize is applied when Refresh runs, not when a button
 * is pressed.
 */
using UnityEngine;
using Game;
using UnityEngine.UI;

public class UISpinReward : UIPage
{
    Text _NumText;
    Image m_IconImage;

    #region 系统函数
    public UISpinReward()
       : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UiSpinreward";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }
    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }
    private void registerCompents()
    {
        RegistBtnAndClick("Content/CloseBtn", onBtnGet);
        RegistBtnAndClick("Content/Button1", onBtnGet);
        _NumText = this.RegistCompent<Text>("Content/num");
        m_IconImage = this.RegistCompent<Image>("Content/icon");
        this.RegistCompent<Text>("Content/TitleLabel").SetText("freespin_title");
        this.RegistCompent<Text>("Content/txt").SetText("freeSpinText1");
        this.RegistCompent<Text>("Content/Button1/txt").SetText("GetReward1");
    }

    private void onBtnGet(string obj)
    {
        PageMgr.ClosePage<UISpinReward>();
    }

    public override void Refresh()
    {
        base.Refresh();
        // m_data is 1-based, so a value of 1 reads row 0.
        int index = (int)m_data - 1;
        HintDesc desc = TableMgr.GetInstance().GetHintDescList()[index];
        m_IconImage.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/"+desc.icon);
        _NumText.SetText(desc.text);

        // UIGameMain must already be in allPages, otherwise gameMain is null and the Time prize
        // throws.
        UIGameMain gameMain = PageMgr.allPages["UIGameMain"] as UIGameMain;
        // A type with no matching case shows the row but grants nothing.
        switch ((SpinTypeEnum)desc.type)
        {
            case SpinTypeEnum.Time:
                var arrItem = gameMain.m_MergeCarMgr._curArrItem;
                // desc.num counts hours of earnings: num 2 gives 7200 seconds multiplied by the
                // current per-second earnings of the car in _curArrItem.
                var earningsTime = 3600f * desc.num;
                decimal earnings = PowerUpMgr.getEarnings(arrItem) * (decimal)earningsTime;
                Global.gPlayerData.ChangeMoney(earnings);
                break;
            case SpinTypeEnum.Box:
                PowerUpMgr.CreateFreeDropCar(desc.num, true);
                break;
            case SpinTypeEnum.Speed:
                Global.gPlayerData.ChangeSpeedUp(desc.num);
                break;
            case SpinTypeEnum.Reward:
                // Adds to a counter and raises "Refresh_5_SpeedUp" so listeners redraw it.
                Global.gPlayerData.Money5Time += desc.num;
                EventManager.Trigger("Refresh_5_SpeedUp");
                break;
            case SpinTypeEnum.Diamond:
                Global.gPlayerData.ChangeDiamond(desc.num);
                ThirdPartAppLogEventTool.SendGetCoins("钻石",  "大转盘奖励", desc.num, Global.gPlayerData.iOwnDiamond);
                break;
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
    #endregion
}
