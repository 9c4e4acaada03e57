/*
 * Shows the rewards for reaching the player's current level and lets the player take them once or
 * doubled after a rewarded ad. Awake collects the reward slots, then InitUI fills them from the
 * level table; Refresh runs InitUI again whenever the page is shown. The close button and the
 * background grant coins and diamonds once. The video button grants them doubled, but only when
 * the ad callback reports success. Both paths first disable the two buttons and the background,
 * and Active enables them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;


using Game;

using DG.Tweening;
using UnityEngine.EventSystems;
using System.Diagnostics;

public class UILevelUp : UIPage
{
    private Button _btnClose;
    private Button _btnVideo;
    private Button _btnBg;
    private Text _LvText;

    private Transform _RewardGroup;

    /// <summary>
    /// Set by InitUI and read later by both grant paths, so the amounts granted are always the ones
    /// on screen.
    /// </summary>
    private decimal rewardMoney;
    private int rewardDiamond;
    /// <summary>
    /// Index 0 is the parking-slot slot, 1 is coins and 2 is diamonds. InitUI depends on this
    /// order, which comes from the children named Raward_1 to Raward_3.
    /// </summary>
    List<RewardImg> rewardImgs = new List<RewardImg>();
    public UILevelUp():base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UILevelUp";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registerCompents();
        InitUI();
    }

    public void InitUI()
    {
        // Returns early if the reward group was never found, because the slot list would then be
        // empty.
        if (_RewardGroup == null) return;
        _LvText.text = Global.gPlayerData.iPlayerLv.ToString();
        // Table entries are read by level number. The new slots are the difference between the
        // previous level's max_plane and the current one's. For example, 8 and then 10 gives
        // carport 2, shown as "+2".
        UserLevelDataDesc playerLvCurConfig = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv - 1);
        UserLevelDataDesc playerLvTargetConfig = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv);
        int carport = playerLvTargetConfig.max_plane - playerLvCurConfig.max_plane;

        rewardMoney = playerLvTargetConfig.level_up_reward;
        rewardDiamond = playerLvTargetConfig.reward_diamond;

        // Hidden first, then shown only by the coin or diamond branch. Parking slots alone never
        // offer the doubling ad, since RewardResut grants only coins and diamonds.
        _btnVideo.gameObject.SetActive(false);
        //车位
        if (carport > 0)
        {
            rewardImgs[0].SetActive(true);
            rewardImgs[0].UpdateInfo("carCell", "+" + carport, "Carport");
        }
        else
        {
            rewardImgs[0].SetActive(false);
        }
        //金币
        if (rewardMoney > 0)
        {
            rewardImgs[1].SetActive(true);
            string moneyFormat = ExtendTool.GetFormatCoin(rewardMoney, 2);
            rewardImgs[1].UpdateInfo("jinbid", "+" + moneyFormat, "Coin");
            _btnVideo.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
        }
        else
        {
            rewardImgs[1].SetActive(false);
        }
        //钻石
        if (rewardDiamond > 0)
        {
            rewardImgs[2].SetActive(true);
            rewardImgs[2].UpdateInfo("baoshid" ,"+"+ rewardDiamond, "Diamonds");
            _btnVideo.gameObject.SetActive(LoadingMgr.Inst.IsShowVideoBtn);
        }
        else
        {
            rewardImgs[2].SetActive(false);
        }
    }

    private void registerCompents()
    {
        _btnClose = RegistBtnAndClick("Content/group_v/CloseBtn", onBtnClose);
        _btnVideo = RegistBtnAndClick("Content/group_v/VideoButton", onBtnVideo);
        _LvText = RegistCompent<Text>("Content/Image/Level");
        ExtendTool.SetText(RegistCompent<Text>("Content/group_v/CloseBtn/text"), "GetReward");
        ExtendTool.SetText(RegistCompent<Text>("Content/TitleLabel"), "LevelUp");
        ExtendTool.SetText(RegistCompent<Text>("Content/get"), "TW_Get");
        ExtendTool.SetText(RegistCompent<Text>("Content/group_v/VideoButton/Text"), "DoubleReward");

        _RewardGroup = RegistCompent<Transform>("Content/RawardGroup");

        // Looks up Raward_1 to Raward_N by name, where N is the child count. A child with another
        // name gives null and is skipped, which would shift the slot indices.
        for (int i = 1; i <= _RewardGroup.childCount; i++)
        {
            Transform tran = RegistCompent<Transform>("Content/RawardGroup/Raward_" + i);
            if (tran != null)
            {
                Image icon = tran.Find("Icon").GetComponent<Image>();
                Text numText = tran.Find("Num").GetComponent<Text>();
                Text nameText = tran.Find("Name").GetComponent<Text>();
                RewardImg rewardImg = new RewardImg((tran).gameObject,icon, numText, nameText);
                rewardImgs.Add(rewardImg);
            }
        }
        // A background tap does the same as the close button and grants the base rewards.
        _btnBg = RegistBtnAndClick("bg", onBtnClose);
    }
    void onBtnVideo(string obj)
    {
        // Stops a second tap from starting another ad or a grant while this ad is still pending.
        InteractableButton(false);
        ThirdPartAppLogEventTool.SendAdRequest("激励视频", "角色升级奖励", "角色升级界面", 0);
        ThirdPartMgr.GetInstance().ShowRewardedAd(RewardResut, StartLoadCallBack);
    }
    private void StartLoadCallBack()
    {
        ThirdPartAppLogEventTool.SendAdSend("激励视频", "角色升级奖励", "角色升级界面", 0);
    }
    void RewardResut(bool isSuccess)
    {
        if (isSuccess)
        {
            if (rewardMoney > 0)
            {
                // For example, a level_up_reward of 500 grants 1000 coins here in place of the 500
                // from the close path.
                Global.gPlayerData.ChangeMoney(rewardMoney*2);

            }
            if (rewardDiamond > 0)
            {
                int count = rewardDiamond*2;
                Global.gPlayerData.ChangeDiamond(count);
                ThirdPartAppLogEventTool.SendGetCoins("钻石", "角色升级视频奖励", count, Global.gPlayerData.iOwnDiamond);
            }
            // The page closes only on success. On failure the buttons are enabled again so the
            // player can retry or close.
            PageMgr.ClosePage<UILevelUp>();
            if (Tools.StorageTool.GetLocalAreaType() == LocalAreaType.China)
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.levelup_video_csj);
                ThirdPartAppLogEventTool.SendAdShow("激励视频", "角色升级奖励", "角色升级界面", 0);
            }
        }
        else
        {
            InteractableButton(true);
            Debugger.Log("观看免费领取双倍升级奖励视频失败");
        }
    }
    void onBtnClose(string obj)
    {
        InteractableButton(false);

        // Grants the amounts exactly as shown, with no multiplier.
        if (rewardMoney > 0)
        {
            Global.gPlayerData.ChangeMoney(rewardMoney);

        }
        if (rewardDiamond > 0)
        {
            Global.gPlayerData.ChangeDiamond(rewardDiamond);
            ThirdPartAppLogEventTool.SendGetCoins("钻石", "角色升级奖励", rewardDiamond, Global.gPlayerData.iOwnDiamond);
        }
        PageMgr.ClosePage<UILevelUp>();
    }

    public override void Refresh()
    {
        base.Refresh();
        InitUI();
    }

    /// <summary>
    /// Both grant paths leave the buttons disabled before closing, so they must be enabled again
    /// each time the page becomes active.
    /// </summary>
    public override void Active()
    {
        base.Active();
        SoundMgr.GetInstance().Play2DSound(AudioType.level_up, false, 1f);
        InteractableButton(true);
    }

    public override void Hide()
    {
        base.Hide();
    }

    IEnumerator DelayRemoveEvent()
    {
        yield return  new WaitForEndOfFrame();
        EventManager.Remove("MoneyEffectPlayComplete", MoneyEffectPlayComplete);
    }

    private void MoneyEffectPlayComplete()
    {
        PageMgr.ClosePage<UILevelUp>();
    }

    void InteractableButton(bool isInter)
    {
        _btnClose.interactable = isInter;
        _btnVideo.interactable = isInter;
        _btnBg.interactable = isInter;
    }

    /// <summary>
    /// Wraps one reward slot: its root object, icon, amount text and name text.
    /// </summary>
    class RewardImg
    {
        public GameObject obj;
        public Image img;
        public Text numTxt;
        public Text descTxt;
        public RewardImg(GameObject _obj, Image _img, Text _NumTxt, Text _DescTxt)
        {
            obj = _obj;
            img = _img;
            numTxt = _NumTxt;
            descTxt = _DescTxt;
        }
        public void UpdateInfo(string imgName, string num, string desc)
        {
            // Loads the sprite by name from UIAtlas/Common, then resizes the image to fit that
            // sprite.
            img.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/"+imgName);
            numTxt.text = num;
            ExtendTool.SetText(descTxt, desc);
            img.SetNativeSize();
        }

        public void SetActive(bool isShow)
        {
            obj.SetActive(isShow);
        }
    }
}
