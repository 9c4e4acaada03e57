/*
 * Pop-up offering the diamond reward tied to the car at iMaxLockedCarId. RefreshUI reads that
 * car's table row to choose which buttons are visible and which amount is shown, and stores both
 * amounts. The get button grants diamond directly, while the free button plays a rewarded ad and
 * grants share_diamond only on success. Each grant closes the page, and a failed ad leaves it
 * open.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;
using Tools;

public class UIUnLockCarReward : UIPage
{
    private Image m_DiamondIcon;
    private Text m_DiamondTxt;
    private Button m_GetButton;
    private Button m_VideoButton;
    private Button m_CloseBtn;
    private int diamond;
    private int shareDiamond;
    public UIUnLockCarReward() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIUnLockCarReward";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }

    private void registerCompents()
    {
        this.RegistCompent<Text>("TitleLabel").SetText("UnLockCarReward");
        this.RegistCompent<Text>("GetBtn/txt1").SetText("GetReward1");
        this.RegistCompent<Text>("ShareBtn/txt1").SetText("mianfei");
        m_DiamondTxt = this.RegistCompent<Text>("num");
        m_GetButton =RegistBtnAndClick("GetBtn", OnGetClick);
        m_VideoButton = RegistBtnAndClick("ShareBtn", OnVideoBtnClick);
        m_CloseBtn = RegistBtnAndClick("ClosBtn", OnCloseClick);
    }

    private void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UIUnLockCarReward>();
    }

    private void OnVideoBtnClick(string obj)
    {
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut);
    }

    private void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            Global.gPlayerData.ChangeDiamond(shareDiamond);


            #region 打点
            // Only the logging depends on the area; the diamonds are granted in every area.
            if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.unlock_new_car_award_csj);
                ThirdPartAppLogEventTool.SendGetCoins("钻石", "解锁新车视频奖励", shareDiamond, Global.gPlayerData.iOwnDiamond);
            } 
            #endregion
            PageMgr.ClosePage<UIUnLockCarReward>();
        }
       
    }

    private void OnGetClick(string obj)
    {
        // The get button is shown only when carDesc.diamond > 0, so diamond here holds the direct
        // amount rather than the share fallback.
        Global.gPlayerData.ChangeDiamond(diamond);
        ThirdPartAppLogEventTool.SendGetCoins("钻石", "解锁新车奖励", diamond, Global.gPlayerData.iOwnDiamond);
        PageMgr.ClosePage<UIUnLockCarReward>();
    }

    public override void Refresh()
    {
        base.Refresh();
        RefreshUI();
    }

    void RefreshUI()
    {
        // The amounts stored here are what the click handlers grant, so Refresh must run before
        // any click.
        int carId = Global.gPlayerData.iMaxLockedCarId;
        var carDesc = TableMgr.GetInstance().GetCarDesc(carId);
        m_GetButton.gameObject.SetActive(carDesc.diamond>0);
        m_VideoButton.gameObject.SetActive(carDesc.share_diamond > 0 && LoadingMgr.Inst.IsShowVideoBtn);
        // The direct amount is shown when there is one, else the ad amount; the ad pays share_diamond.
        // For example, diamond 0 with share_diamond 20 gives the ad button alone with x 20.
        diamond =carDesc.diamond>0? carDesc.diamond: carDesc.share_diamond;
        shareDiamond = carDesc.share_diamond;
        m_DiamondTxt.text = "x " + diamond.ToString();
        // With share_diamond 0 the close button is hidden, which leaves the get button as the only
        // way out.
        m_CloseBtn.gameObject.SetActive(carDesc.share_diamond > 0);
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
