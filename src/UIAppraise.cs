/*
 * Shows a two-step feedback dialog: the first panel asks a yes/no question, and answering yes
 * swaps it for a second panel that shows the diamond reward. Awake wires the buttons and loads the
 * reward amount from config. Refresh always goes back to the first panel. The reward is granted in
 * Hide, and only when isReceive is set: either by the second panel's button, or by the close
 * button while the second panel is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAppraise : UIPage
{
    private RectTransform mainCanvas;
    private RectTransform secondCanvas;

    private Button yesBtnForMain;
    private Button noBtnForMain;
    private Button yesBtnForSecond;
    private Button closeBtn;
    /// <summary>
    /// 可领取钻石数量
    /// </summary>
    private Text rewardDiamondText;
    /// <summary>
    /// 是否领取奖励
    /// </summary>
    private bool isReceive;
    //奖励货币数量
    private int rewardDiamond = 100;

    public UIAppraise()
        : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIApprais";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }
    public override void Awake(GameObject go)
    {
        base.Awake(go);
        mainCanvas = RegistCompent<RectTransform>("Content/main");
        secondCanvas = RegistCompent<RectTransform>("Content/yes");
        rewardDiamondText = RegistCompent<Text>("Content/yes/icon/num");

        yesBtnForMain = RegistBtnAndClick("Content/main/yesBtn", onBtnMainYes);
        noBtnForMain = RegistBtnAndClick("Content/main/noBtn", onBtnMainNo);
        yesBtnForSecond = RegistBtnAndClick("Content/yes/yesBtn", onBtnSecondYes);
        closeBtn = RegistBtnAndClick("Content/CloseBtn", onBtnClose);

        RegistCompent<Text>("Content/TitleLabel").SetText("playerFeedBack");
        RegistCompent<Text>("Content/TitleLabel/txt").SetText("playerfeel");
        RegistCompent<Text>("Content/main/yesBtn/txt1").SetText("playerYes");
        RegistCompent<Text>("Content/main/noBtn/txt1").SetText("playerAgain");
        RegistCompent<Text>("Content/yes/yesBtn/txt1").SetText("playerNow");

        // Replaces the field's default of 100, so the amount shown in Refresh and the amount
        // granted in Hide both come from the config table.
        rewardDiamond = Excel_Conf.GetConfigIntValue(Excel_Conf.RewardDiamonds);
    }
    public override void Refresh()
    {
        base.Refresh();

        // Each show starts at the question panel with the reward panel hidden and nothing claimed,
        // whatever state the dialog was closed in.
        isReceive = false;
        rewardDiamondText.text = rewardDiamond+"";

        mainCanvas.gameObject.SetActive(true);
        secondCanvas.gameObject.SetActive(false);
    }
    /// <summary>
    /// 访问去评论
    /// </summary>
    private void visit()
    { 
    }
    public override void Hide()
    {
        base.Hide();

        //-- 领取钻石
        if(isReceive)
        {
            // Marks the player as having rated and credits the diamonds; the log call reads
            // iOwnDiamond after ChangeDiamond, so it records the new total.
            Global.gPlayerData.isAppraise = true;
            Global.gPlayerData.ChangeDiamond(rewardDiamond);
            ThirdPartAppLogEventTool.SendGetCoins("钻石", "苹果商店评星", rewardDiamond, Global.gPlayerData.iOwnDiamond);
        }
    }
    #region 按钮点击

    private void onBtnMainYes(string obj)
    {
        mainCanvas.gameObject.SetActive(false);
        secondCanvas.gameObject.SetActive(true);
    }
    private void onBtnMainNo(string obj)
    {
        PageMgr.ClosePage<UIAppraise>();
    }
    private void onBtnSecondYes(string obj)
    {
        // Set before closing so that Hide, which reads this flag, sees it.
        isReceive = true;

        PageMgr.ClosePage<UIAppraise>();

        visit();
    }
    private void onBtnClose(string obj)
    {
        // Closing while the reward panel is visible counts as accepting the reward; closing from
        // the question panel grants nothing.
        isReceive = secondCanvas.gameObject.activeSelf;
        PageMgr.ClosePage<UIAppraise>();
    }
    #endregion

}
