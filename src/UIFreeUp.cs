/**
*免费升级车UI
**/

using UnityEngine;
using UnityEngine.UI;
using Game;
using Tools;


/// <summary>
/// Popup that upgrades one car by a given number of levels, for a rewarded ad or a fixed diamond
/// price, and shows the current and the resulting car side by side.
/// </summary>
public class UIFreeUp : UIPage
{
    #region UI构建
    private Button _btnClose;  //关闭按钮
    private Button _btnVideo;  //看视频按钮
    private Button _btnDiamond;  //点钻石按钮 

    private Image _curImage;
    private Image _UpLevelImage;
    private Text _DiamondText;
    private Text _CurText;
    private Text _UpText;
    private Text _CurLvText;
    private Text _UpLvText;
    /// <summary>
    /// Both are set from m_data in RefreshUI; UpdateReward uses them, so a reward needs a prior
    /// Refresh.
    /// </summary>
    private CarItem item;  //当前操作的车
    private int upLv;  //升级级数

    #endregion

    public UIFreeUp():base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIFreeUp";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }


    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }


    private void registerCompents()
    {
        _btnClose = RegistBtnAndClick("Content/CloseBtn",onBtnClose);//关闭按钮 

        _btnVideo = RegistBtnAndClick("Content/VideoButton",onBtnVideo); //看视频按钮
        // Hidden unless LoadingMgr allows video buttons; the diamond path stays available.
        _btnVideo.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);

        _btnDiamond = RegistBtnAndClick("Content/DiamondButton",onBtnDiamond);

        _curImage = RegistCompent<Image>("Content/Icon");
        _UpLevelImage = RegistCompent<Image>("Content/NextIcon");

        _DiamondText = RegistCompent<Text>("Content/DiamondButton/Text");

        _CurText = RegistCompent<Text>("Content/Icon/NameLabel");
        _UpText = RegistCompent<Text>("Content/NextIcon/NameLabel");

        _CurLvText = RegistCompent<Text>("Content/Icon/Lv");
        _UpLvText = RegistCompent<Text>("Content/NextIcon/Lv");

        ExtendTool.SetText(RegistCompent<Text>("Content/TitleLabel"), "freeUpgrade");
        ExtendTool.SetText(RegistCompent<Text>("Content/DescLabel"), "upgradeCar");
        ExtendTool.SetText(RegistCompent<Text>("Content/VideoButton/Text"), "mianfei");//免费
    }

    void onBtnClose(string obj)
    {
        PageMgr.ClosePage<UIFreeUp>();
    }

    void onBtnVideo(string obj)
    {
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "免费升级车", "免费升级车界面");
        ThirdPartMgr.GetInstance().ShowRewardedAd(PlayComplete, StartLoadCallBack);
    }
    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "免费升级车", "免费升级车界面");
    }
    /// <summary>
    /// Called with the outcome of the ad; on failure only a log line is written and the page stays
    /// open.
    /// </summary>
    private void PlayComplete(bool isSuc)
    {
        if (isSuc)
        {
            UpdateReward();
            if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.free_car_levelup_watch_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "免费升级车", "免费升级车界面");
            }
        }
        else
        {
            Debugger.Log("车升级广告播放失败");
        }
    }
    private void UpdateReward()
    {
        // upgradeGuns receives the level count taken from m_data, and the page closes right after.
        item.upgradeGuns(upLv);
        onBtnClose(null);
    }

    void onBtnDiamond(string obj)
    {
        int freeUpGradeDiamond = GameDefine.FreeUpGradeCarDiamond;
        bool diamondIsFull = Global.gPlayerData.JudgeDiamondIsFull(freeUpGradeDiamond);//判断钻石数量是否满足用钻石升级
        if (diamondIsFull)
        {
            // The price is spent only after the check passes; otherwise a tip is shown and nothing
            // changes.
            Global.gPlayerData.ConsumeDiamond(freeUpGradeDiamond);
            UpdateReward();
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.free_car_levelup_diamond);
            ThirdPartAppLogEventTool.SendCostCoins("钻石", "升级车", freeUpGradeDiamond, Global.gPlayerData.iOwnDiamond);

        }
        else
        {
            TipsMgr.GetInstance().ShowTips("DiamondUnEnoug");
        }
    }

    private void RefreshUI()
    {
        // m_data must be a list holding the level count as an int at index 0 and the CarItem at
        // index 1; any other shape fails here.
        var cacheData = m_data as System.Collections.Generic.List<object>;
        upLv = (int)cacheData[0];
        item = (CarItem)cacheData[1];
        var curCarDesc = Game.TableMgr.GetInstance().GetCarDesc(item.GunId);
        // The target row is found by adding the level count to the id, so car ids must run one per
        // level; e.g. GunId 12 with upLv 2 shows row 14.
        var upCarDesc = Game.TableMgr.GetInstance().GetCarDesc(item.GunId + upLv);
        _curImage.sprite = ResourceMgr.LoadSprite("UIAtlas/Shadow/shadow_" + curCarDesc.icon);
        _UpLevelImage.sprite = ResourceMgr.LoadSprite("UIAtlas/Shadow/shadow_" + upCarDesc.icon);
        ExtendTool.SetText(_CurText, curCarDesc.name);
        ExtendTool.SetText(_UpText, upCarDesc.name);
        // The level labels show each row's ID.
        _CurLvText.text = "Lv." + curCarDesc.ID;
        _UpLvText.text = "Lv." + upCarDesc.ID;
    }

    public override void Refresh()
    { 
        base.Refresh();
        RefreshUI();
        // InitUI only fills the diamond price, which RefreshUI does not touch.
        InitUI();
    }

    private void InitUI()
    {
        _DiamondText.text = GameDefine.FreeUpGradeCarDiamond.ToString();
    }

    public override void Active()
    {
        base.Active();
    }

    public override void Hide()
    {
        base.Hide();
        // Stamped on every hide, whether a reward was claimed or not, in DateTime ticks of 100
        // nanoseconds.
        Global.gPlayerData.NewLastFreeUpgrade = System.DateTime.Now.Ticks;
    }
}
