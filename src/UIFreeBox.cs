/*
 * Treasure chest popup whose text and icon come from hint row 1 of the table, and whose only
 * reward path is a rewarded ad that drops a free car. A successful ad sets a flag and closes the
 * page. Hide then shows a screen hint built from that same row and clears the flag, and Active
 * also clears the flag on every show.
 */
using UnityEngine.UI;
using Tools;

public class UIFreeBox : UIPage
{
    private Button m_CloseBtn;
    private Button m_VideoBtn;
    private Text m_DescText;
    private Text m_TitleText;
    private Image m_Icon;
    private bool m_IsShowUIScreenHint = false;

    public UIFreeBox():base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIFreeBox";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(UnityEngine.GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }

    private void registerCompents()
    {
        m_CloseBtn = RegistBtnAndClick("Content/CloseBtn", OnClose);
        m_VideoBtn =  RegistBtnAndClick("Content/VideoButton", OnVideoClick);
        // Hidden unless LoadingMgr allows video buttons, which leaves only the close button.
        m_VideoBtn.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
        m_TitleText = RegistCompent<Text>("Content/TitleLabel");
        ExtendTool.SetText(m_TitleText, "treasureChest");        
        ExtendTool.SetText(RegistCompent<Text>("Content/VideoButton/Text"), "GetReward1");
        m_DescText = RegistCompent<Text>("Content/DescLabel");
        // Index 1 is fixed; Hide reads the same row for its hint, so the two must stay in step.
        HintDesc hintdesc = Game.TableMgr.GetInstance().GetHintDescList()[1];
        ExtendTool.SetText(m_DescText, hintdesc.text);

        m_Icon = RegistCompent<Image>("Content/Icon1");
        m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/"+hintdesc.icon);
    }

    private void OnVideoClick(string obj)
    {
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "豪华宝箱奖励道具", "豪华宝箱界面");
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
    }

    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "豪华宝箱奖励道具", "豪华宝箱界面");
    }

    private void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            PowerUpMgr.CreateFreeDropCar(4, true);
            if (StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.free_treasure_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "豪华宝箱奖励道具", "豪华宝箱界面");
            }
            // Set before closing, so that Hide shows the hint for this claim.
            m_IsShowUIScreenHint = true;
            PageMgr.ClosePage<UIFreeBox>();
        }
        else
        {
            Debugger.Log("观看领取免费大宝箱奖励视频失败");
        }
    }

    private void OnClose(string obj)
    {
        PageMgr.ClosePage<UIFreeBox>();
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public override void Active()
    {
        base.Active();
        m_IsShowUIScreenHint = false;
    }

    public override void Hide()
    {
        base.Hide();
        // The main page's cache refresh is resumed on every hide, whether a reward was claimed or
        // not.
        UIGameMain.Instance.IsCanRefreshCacheData = true;
        if (m_IsShowUIScreenHint)
        {
            HintDesc hintDesc = Game.TableMgr.GetInstance().GetHintDescList()[1];
            // Passed to the hint page as icon and text joined by a comma, the same format
            // UIFreeBonus builds.
            string hintStr = hintDesc.icon + "," + hintDesc.text;
            PageMgr.ShowPage<UIScreenHint>(hintStr);
            m_IsShowUIScreenHint = false;
        }
    }
}
