/*
 * Shows the result of a race and hands out free cars. The page's m_data must be a bool that is
 * true for a win. Refresh reads this flag, moves the map level forward on a win and works out the
 * car count from the free-car table and the car-model bonus. The reward button grants that count.
 * The double button grants the count times a configured multiplier, and only after a successful
 * rewarded ad. Both then return to UIGameMain. Active turns UIGameMain's cache refresh off on a
 * win, and Hide turns it back on.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using Game;

public class UIMacthEndFight : UIPage
{
    private Text m_LevelText;
    private Text m_TitleText;

    private Image m_CarImage;
    private Text m_CarNumText;
    private Text m_CarLevelText;
    private Text m_CarNameText;

    private Text m_DescText;

    private Button m_RewardBtn;
    private Text m_RewardText;

    private GameObject m_AssistantImageObj;

    private Transform m_CarGroupTrans;
    private Button m_DoubleBtn;

    /// <summary>
    /// Set by Refresh on a win and read by both button handlers. A loss leaves it unchanged, and on
    /// a loss only the reward button is active, which then grants nothing.
    /// </summary>
    private int m_CarNum;
    private int stageCarReward;
    /// <summary>
    /// Captured before Refresh raises the map level, so the ad events report the level that was
    /// just played.
    /// </summary>
    private int m_CurLevel;

    public UIMacthEndFight():base(UIType.Fixed,UIMode.DoNothing,UICollider.None)
    {
        uiPath = "UIPrefab/MacthEndFight";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registCompent();

    }

    private void registCompent()
    {
        m_LevelText = RegistCompent<Text>("Content/LevelText");
        m_TitleText = RegistCompent<Text>("Content/TitleText");
        m_CarImage = RegistCompent<Image>("Content/CarGroup/CarImage");
        m_CarNumText = RegistCompent<Text>("Content/CarGroup/Num");
        m_CarLevelText = RegistCompent<Text>("Content/CarGroup/Lv");
        m_CarNameText = RegistCompent<Text>("Content/CarGroup/Name");
        m_DescText = RegistCompent<Text>("Content/Desc");
        ExtendTool.SetText(m_DescText, "CarGood");

        m_RewardText = RegistCompent<Text>("Content/Group_V/RewardBtn/Text");
        m_RewardBtn = RegistBtnAndClick("Content/Group_V/RewardBtn", OnRewardBtnClick);

        m_DoubleBtn = RegistBtnAndClick("Content/Group_V/DoubleBtn", OnDoubleBtnClick);
        ExtendTool.SetText(RegistCompent<Text>("Content/Group_V/DoubleBtn/Text"), "fourfoldGet");

        m_CarGroupTrans = RegistCompent<Transform>("Content/CarGroup");

        Text rankText = RegistCompent<Text>("Content/CarGroup/Rank");
        // The rank text is always filled with 1.
        ExtendTool.SetText(rankText, "rankNums", 1);

        m_AssistantImageObj = RegistCompent<Transform>("Content/assistantImage").gameObject;
        ExtendTool.SetText(RegistCompent<Text>("Content/assistantImage/text"), "CarModelAssistant");
    }

    private void OnDoubleBtnClick(string obj)
    {
        InteractableButton(false);
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "对战模式关卡结算", "对战模式结算界面", m_CurLevel);
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
    }
    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "对战模式关卡结算", "对战模式结算界面", m_CurLevel);
    }
    void RewardResut(bool isSuccess)
    { 
        if (isSuccess)
        {
            if (Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.fourfoldGet_video_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "对战模式关卡结算", "对战模式结算界面", m_CurLevel);
            }
            // The multiplier is read from the end_video_car_num config value. For example, 3 cars
            // and a value of 4 grant 12 cars. This grant replaces the normal one and does not add
            // to it.
            int multiple = Util.Str2Int(Game.TableMgr.GetInstance().GetConfDesc(Excel_Conf.end_video_car_num).Value);
            PowerUpMgr.CreateStageFreeCar(m_CarNum*multiple);
            // 关闭界面
            PageMgr.ClosePage<UIMacthEndFight>();
            PageMgr.ShowPage<UIGameMain>();
        }
        else
        {
            InteractableButton(true);
            Debugger.Log("观看领取双倍奖励视频失败");
        }
    }

    private void OnRewardBtnClick(string obj)
    {
        InteractableButton(false);
        CameraMgr.Inst.ChangeUIState();
        // The page must be shown with a bool in m_data; any other data makes this cast throw.
        bool isWin = (bool)m_data;
        if(isWin)
        {
            // A loss grants nothing, and the button only goes back to the main page.
            PowerUpMgr.CreateStageFreeCar(m_CarNum);
        }
        // 关闭界面
        PageMgr.ClosePage<UIMacthEndFight>();
        PageMgr.ShowPage<UIGameMain>();
    }

    void InteractableButton(bool isInter)
    {
        m_RewardBtn.interactable = isInter;
        m_DoubleBtn.interactable = isInter;
    }

    public override void Refresh()
    {
        base.Refresh();
        PageMgr.ClosePage<UIProgress>();
        stageCarReward = RaceMgr.Inst.GetLevelCarReward();

        ExtendTool.SetText(m_LevelText, "Level", RaceMgr.Inst.GetMapLevel().ToString());

        bool isWin = (bool)m_data;
        m_AssistantImageObj.SetActive(false);
        m_CurLevel = RaceMgr.Inst.GetMapLevel();
        if (isWin)
        {
            float carBonus = CarModelMgr.GetInstance().GetCarModelAddBuffByType(CarModelAttributeType.Type05);
            m_AssistantImageObj.SetActive(carBonus > 0);
            m_LevelText.gameObject.SetActive(false);
            m_DescText.gameObject.SetActive(false);
            m_CarGroupTrans.gameObject.SetActive(true);
            ExtendTool.SetText(m_RewardText, "GetReward");
            // The level text was set above from the old level, and on a win that text is hidden.
            RaceMgr.Inst.SetMapLevel(RaceMgr.Inst.GetMapLevel() + 1);
            ExtendTool.SetText(m_TitleText, "matchWin");
            m_DoubleBtn.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
            // The free-car entry is chosen by the player's highest locked car id.
            int maxLockCarID = Global.gPlayerData.iMaxLockedCarId;

            StageFreeCarDesc stageFreeCarCnf = Game.TableMgr.GetInstance().GetStageFreeCarDesc(
                maxLockCarID);
            m_CarNum = stageFreeCarCnf.num;
            if (carBonus > 0)
            {
                // The bonus is cut to a whole number before use. A bonus of 1.5 makes the
                // multiplier 1+1, so 2 cars become 4. A bonus of 0.5 leaves the count unchanged.
                m_CarNum *= 1 + (int)carBonus;
            }
            
            // random_level_01 is used as the car id to display. A value of zero or below hides the
            // car image, but the count is still shown.
            if(stageFreeCarCnf.random_level_01 > 0)
            {
                CarDesc carDesc = Game.TableMgr.GetInstance().GetCarDesc(stageFreeCarCnf.random_level_01);
                m_CarImage.gameObject.SetActive(true);
                m_CarImage.sprite = ResourceMgr.LoadSprite("UIAtlas/Cars/" + carDesc.icon);
                ExtendTool.SetText(m_CarNameText, carDesc.name);
                ExtendTool.SetText(m_CarLevelText, "CarLv", carDesc.level);
            }
            else
            {
                m_CarImage.gameObject.SetActive(false);
            }
            m_CarNumText.text = "x " + m_CarNum;
        }
        else
        {
            m_LevelText.gameObject.SetActive(true);
            m_DescText.gameObject.SetActive(true);
            m_CarGroupTrans.gameObject.SetActive(false);
            ExtendTool.SetText(m_RewardText, "BackMainUI");
            ExtendTool.SetText(m_TitleText, "matchFail");
            m_DoubleBtn.gameObject.SetActive(false);
        }
    }

    public override void Active()
    {
        base.Active();
        bool isWin = (bool)m_data;
        // On a loss the event system and UI camera are turned back on. On a win UIGameMain stops
        // refreshing its cache data until Hide turns that back on.
        if(!isWin)
        {
            UIRoot.Instance.EnableEventSystem(true);
            UIRoot.Instance.EnableUICamera(true);
        }
        else
        { 
            UIGameMain.Instance.IsCanRefreshCacheData = false;
        }
        InteractableButton(true);
    }

    public override void Hide()
    {
        base.Hide();
        // Turns the refresh back on for both outcomes, including a loss where Active never turned
        // it off.
        UIGameMain.Instance.IsCanRefreshCacheData = true;
    }
}
