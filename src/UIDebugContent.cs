/*
 * A debug panel for overwriting player data. Awake binds each input field to a handler that parses
 * and clamps its text, colours the field's image green or red, sets that field's validity flag and
 * calls UpdateYesBtn. UpdateYesBtn enables the yes button only while every flag is true. On yes,
 * each non-empty field is written into Global.gPlayerData and the matching refresh events are
 * triggered, then the panel closes. Other buttons skip the tutorial, wipe saved data and quit,
 * open a web view, or reset the trash guide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class UIDebugContent : UIPage
{
    InputField carInput;
    InputField levelInput;
    InputField stageInput;
    InputField coinInput;
    InputField diamondInput;
    InputField carNumInput;
    InputField InputField_AdCoinNum;
    InputField InputField_MultiCarNum;

    Image carImg;
    Image levelImg;
    Image stageImg;
    Image coinImg;
    Image diamondImg;
    Image carNumImg;
    Image Image_AdCoin;
    Image Image_MultiCarNum;
    Button yesBtn;
    Button skipGuideBtn;
    Button cleanBtn;

    GameObject CleanDataTips;

    //用来给数值输入框做有效性验证标识用的
    int MaxCarCount;
    /// <summary>
    /// MaxCarCount and MaxPlayerLv are the row counts of the "car" and "UserLevelData" tables. They
    /// are read in Awake and used as upper clamps for the car and level fields.
    /// </summary>
    int MaxPlayerLv;

    /// <summary>
    /// All flags start true, so an untouched panel leaves yes enabled. Each flag is changed only by
    /// its own field's handler.
    /// </summary>
    bool isCarValueValid = true;
    bool isLevelValueValid = true;
    bool isStageValueValid = true;
    bool isCoinValueValid = true;
    bool isDiamondValueValid = true;
    bool isCarNumValueValid = true;
    bool isAdCoinNumValueValid = true;
    bool is_MultiCarNumValueValid = true;

    Color rightColor = new Color(0.40784314f, 1, 0);//绿色
    Color wrongColor = new Color(1, 0, 0);//红色

    /// <summary>
    /// Reused between level changes and cleared after the trimmed cars are destroyed.
    /// </summary>
    List<CarItem> deleteList = new List<CarItem>();//即将被删除的车子的列表

    public UIDebugContent() : base(UIType.Mask, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIDebugContent";
    }

    /// <summary>
    /// Empty text counts as valid because onYesBtnClick skips empty fields. Out-of-range numbers
    /// are clamped and written back: with MaxCarCount 40, typing 55 rewrites the field to 40. That
    /// write raises onValueChanged again, and the second pass sees an in-range value.
    /// </summary>
    void CarInputChange(string txt)
    {
        if (!string.IsNullOrEmpty(txt))
        {
            int carLv = 0;
            try
            {
                // int.Parse throws on non-digits or on values beyond int range, such as "abc" or
                // "9999999999". The catch marks the field red and invalid instead of clamping.
                carLv = int.Parse(txt);
                if (carLv <= 0)
                {
                    carLv = 1;
                    carInput.text = carLv.ToString();
                }
                else if (carLv > MaxCarCount)
                {
                    carLv = MaxCarCount;
                    carInput.text = carLv.ToString();
                }
                carImg.color = rightColor;
                isCarValueValid = true;
            }
            catch (System.Exception e)
            {
                carImg.color = wrongColor;
                isCarValueValid = false;
            }
        }
        else
        {
            carImg.color = rightColor;
            isCarValueValid = true;
        }
        UpdateYesBtn();
    }

    /// <summary>
    /// Same flow as CarInputChange, clamped to the range 1 through MaxPlayerLv.
    /// </summary>
    void LevelInputChange(string txt)
    {
        if (!string.IsNullOrEmpty(txt))
        {
            int playerLv = 0;
            try
            {
                playerLv = int.Parse(txt);
                if (playerLv <= 0)
                {
                    playerLv = 1;
                    levelInput.text = playerLv.ToString();
                }
                else if (playerLv > MaxPlayerLv)
                {
                    playerLv = MaxPlayerLv;
                    levelInput.text = playerLv.ToString();
                }
                levelImg.color = rightColor;
                isLevelValueValid = true;
            }
            catch (System.Exception e)
            {
                levelImg.color = wrongColor;
                isLevelValueValid = false;
            }
        }
        else
        {
            levelImg.color = rightColor;
            isLevelValueValid = true;
        }
        UpdateYesBtn();
    }

    void StageInputChange(string txt)
    {
        if (!string.IsNullOrEmpty(txt))
        {
            int stage = 0;
            try
            {
                // The upper bound comes from the RoadMax config value and is reread on every edit.
                int RoadMax = Excel_Conf.GetConfigIntValue(Excel_Conf.RoadMax);
                stage = int.Parse(txt);
                if (stage <= 0)
                {
                    stage = 1;
                    stageInput.text = stage.ToString();
                }
                else if (stage > RoadMax)
                {
                    stage = RoadMax;
                    stageInput.text = stage.ToString();
                }
                stageImg.color = rightColor;
                isStageValueValid = true;
            }
            catch (System.Exception e)
            {
                stageImg.color = wrongColor;
                isStageValueValid = false;
            }
        }
        else
        {
            stageImg.color = rightColor;
            isStageValueValid = true;
        }
        UpdateYesBtn();
    }

    /// <summary>
    /// Coin text is checked only by pattern, not parsed here; onYesBtnClick converts it with
    /// ExtendTool.FormatUnitToNumber.
    /// </summary>
    void CoinInputChange(string txt)
    {
        if (!string.IsNullOrEmpty(txt))
            isCoinValueValid = IsMoneyValid(txt);
        else
            isCoinValueValid = true;
        if (isCoinValueValid)
            coinImg.color = rightColor;
        else
            coinImg.color = wrongColor;
        UpdateYesBtn();
    }

    void DiamondInputChange(string txt)
    {
        if (!string.IsNullOrEmpty(txt))
        {
            int diamond = 0;
            try
            {
                diamond = int.Parse(txt);
                // Only a lower bound applies: negatives become 0, and any value that fits in an
                // int is kept.
                if (diamond < 0)
                {
                    diamond = 0;
                    diamondInput.text = diamond.ToString();
                }
                diamondImg.color = rightColor;
                isDiamondValueValid = true;
            }
            catch (System.Exception e)
            {
                diamondImg.color = wrongColor;
                isDiamondValueValid = false;
            }
        }
        else
        {
            diamondImg.color = rightColor;
            isDiamondValueValid = true;
        }
        UpdateYesBtn();
    }

    /// <summary>
    /// The yes button follows the conjunction of all validity flags, so one red field disables it
    /// until that field is corrected or cleared.
    /// </summary>
    void UpdateYesBtn()
    {
        if (isCarNumValueValid && isCarValueValid && isLevelValueValid && isStageValueValid && isCoinValueValid && isDiamondValueValid && isCarNumValueValid && isAdCoinNumValueValid && is_MultiCarNumValueValid)
            yesBtn.interactable = true;
        else
            yesBtn.interactable = false;
    }

    bool IsMoneyValid(string txt)
    {
        // Accepts either bare digits, or a number containing a nonzero digit followed by a
        // lowercase unit suffix. For example, "120" and "1.5k" match, while "1.5", "0k" and "2K"
        // do not.
        string pattern = @"^(((([0-9]+\.[0-9]*[1-9][0-9]*)|([0-9]*[1-9][0-9]*\.[0-9]+)|([0-9]*[1-9][0-9]*))(k|m|b|t|aa|ab|ac|ad|ae))|([0-9]*))$";
        Regex reg = new Regex(pattern);
        if (reg.IsMatch(txt))
        {
            return true;
        }
        return false;
    }

    void Close(string obj)
    {
        // Every exit path goes through PageMgr.ClosePage for this type; the string argument is
        // ignored.
        PageMgr.ClosePage<UIDebugContent>();
    }

    void onYesBtnClick(string obj)
    {
        // Fields are applied in order and only when non-empty. Their validators have already
        // clamped them and flagged any parse failure.
        if (!string.IsNullOrEmpty(carInput.text))
        {
            Debugger.Log("Car:" + carInput.text);
            Global.gPlayerData.iMaxLockedCarId = int.Parse(carInput.text);
            CarModelMgr.GetInstance().JudgeOpenCarModel(CarModelOpenType.Type02);
        }
        if (!string.IsNullOrEmpty(levelInput.text))
        {
            Debugger.Log("Level:" + levelInput.text);
            int playerLv = int.Parse(levelInput.text);
            // The level branch runs only on an actual change. It resets experience to 0, looks up
            // max_plane for the new level, and trims the merge grid to that size.
            if (playerLv != Global.gPlayerData.iPlayerLv)
            {
                Global.gPlayerData.iPlayerLv = playerLv;
                CarModelMgr.GetInstance().JudgeOpenCarModel(CarModelOpenType.Type06);

                Global.gPlayerData.iPlayerExp = 0;

                int maxplane = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv).max_plane;

                // Requires UIGameMain to be registered in PageMgr.allPages; the as-cast yields
                // null if that entry is another page type.
                var game = (PageMgr.allPages["UIGameMain"] as UIGameMain);

                if (maxplane < game.m_MergeCarMgr._curArrItem.Count)
                {
                    // Items are collected before RemoveRange drops them from the list. For
                    // example, with 12 items and max_plane 8, indices 8 to 11 go to deleteList and
                    // RemoveRange(8, 4) removes them. Each collected item then gets DestroyGun
                    // before its GameObject is destroyed.
                    for (int i = 0; i < game.m_MergeCarMgr._curArrItem.Count; i++)
                    {
                        if (i >= maxplane)
                            deleteList.Add(game.m_MergeCarMgr._curArrItem[i]);
                    }
                    game.m_MergeCarMgr._curArrItem.RemoveRange(maxplane, game.m_MergeCarMgr._curArrItem.Count - maxplane);
                    for (int i = 0; i < deleteList.Count; i++)
                    {
                        deleteList[i].DestroyGun();
                        GameObject.Destroy(deleteList[i].gameObject);
                    }


                    deleteList.Clear();
                }


                // These events let other pages redraw the level, experience and car list after the
                // change.
                EventManager.Trigger("RefreshPlayerLevelUp");
                EventManager.Trigger("RefreshPlayerExp");

                EventManager.Trigger("RefreshCarList");
            }
        }
        if (!string.IsNullOrEmpty(stageInput.text))
        {
            Debugger.Log("Stage:" + stageInput.text);
            // Setting IMapLevel and then triggering ChangeLevel and RefreshEndlessNum lets stage
            // displays follow the new value.
            int mapLevel = int.Parse(stageInput.text);
            Global.gPlayerData.IMapLevel = mapLevel;
            EventManager.Trigger("ChangeLevel");
            EventManager.Trigger("RefreshEndlessNum");
        }
        if (!string.IsNullOrEmpty(coinInput.text))
        {
            Debugger.Log("Coin:" + coinInput.text);
            // The coin text, possibly suffixed, goes through ExtendTool.FormatUnitToNumber to
            // become the decimal balance.
            decimal coin = ExtendTool.FormatUnitToNumber(coinInput.text);
            Global.gPlayerData.nOwnMoney = coin;
            EventManager.Trigger("RefreshMoneyDiamondText");
        }
        if (!string.IsNullOrEmpty(diamondInput.text))
        {
            Debugger.Log("Diamond:" + diamondInput.text);
            // Coin and diamond edits both trigger RefreshMoneyDiamondText, so the text refreshes
            // once per applied field.
            int diamond = int.Parse(diamondInput.text);
            Global.gPlayerData.iOwnDiamond = diamond;
            EventManager.Trigger("RefreshMoneyDiamondText");
        }
        if (!string.IsNullOrEmpty(carNumInput.text))
        {
            Debugger.Log("carNumInput:" + carNumInput.text);
            int carNum = int.Parse(carNumInput.text);
        }
        if (!string.IsNullOrEmpty(InputField_AdCoinNum.text))
        {
            Debugger.Log("InputField_AdCoinNum:" + InputField_AdCoinNum.text);
            int Num = int.Parse(InputField_AdCoinNum.text);
             Global.gPlayerData.ChangeAdCoin(Num);
        }
       if (!string.IsNullOrEmpty(InputField_MultiCarNum.text))
        {
            Debugger.Log("InputField_MultiCarNum:" + InputField_MultiCarNum.text);
            int Num = int.Parse(InputField_MultiCarNum.text);
            Global.gPlayerData.IMatchMapLevel = Num;
        }
        // The panel always closes after applying, even when every field was empty.
        Close(string.Empty);

        
    }

    /// <summary>
    /// Does nothing once the guide is complete. The button is disabled before skipping, so a
    /// repeated click cannot skip again before the panel closes.
    /// </summary>
    void onSkipGuideBtnClick(string obj)
    {
        if (Global.gPlayerData.iGuideId != GuideEnum.Complete)
        {
            skipGuideBtn.interactable = false;
            GuideMgr.SkipAllGuide();
            Close(string.Empty);
        }
    }

    void onCleanDataBtnClick(string obj)
    {
        CleanDataTips.SetActive(true);
    }

    /// <summary>
    /// Replaces the save with a fresh PlayerData and points Global.gPlayerData at it, so later
    /// reads see the reset data. It then asks for the server copy to be cleared, closes the panel
    /// and quits the application.
    /// </summary>
    void onCleanYesBtnClick(string obj)
    {
        LoadingMgr.Inst.gPlayerData = new PlayerData();
        LoadingMgr.Inst.gPlayerData.InitData();

        Global.gPlayerData = LoadingMgr.Inst.gPlayerData;
        ThirdPartNotifacation.SendClearServerData();
        CleanDataTips.SetActive(false);
        Close(string.Empty);
        Application.Quit();
    }

    void onCleanCancelBtnClick(string obj)
    {
        CleanDataTips.SetActive(false);
    }

    /// <summary>
    /// Every lookup path is relative to this page's prefab. Listeners are added here, before the
    /// table row counts are read, which works because the handlers fire only on later edits.
    /// </summary>
    public override void Awake(GameObject go)
    {
        base.Awake(go);
        RegistBtnAndClick("Content (1)/CloseBtn", Close);

        carInput = RegistCompent<InputField>("Content (1)/InputField_car");
        carInput.onValueChanged.AddListener(CarInputChange);
        levelInput = RegistCompent<InputField>("Content (1)/InputField_level");
        levelInput.onValueChanged.AddListener(LevelInputChange);
        stageInput = RegistCompent<InputField>("Content (1)/InputField_stage");
        stageInput.onValueChanged.AddListener(StageInputChange);
        coinInput = RegistCompent<InputField>("Content (1)/InputField_cion");
        coinInput.onValueChanged.AddListener(CoinInputChange);
        carNumInput = RegistCompent<InputField>("Content (1)/InputField_CarNum");
        carNumInput.onValueChanged.AddListener(CarNumInputChange);

        InputField_AdCoinNum = RegistCompent<InputField>("Content (1)/InputField_AdCoinNum");
         InputField_AdCoinNum.onValueChanged.AddListener(InputField_AdCoinNumChange);

         InputField_MultiCarNum = RegistCompent<InputField>("Content (1)/InputField_MultiCarNum");
         InputField_MultiCarNum.onValueChanged.AddListener(InputField_MultiCarNumChange);

        diamondInput = RegistCompent<InputField>("Content (1)/InputField_diamond");
        diamondInput.onValueChanged.AddListener(DiamondInputChange);

        carImg = RegistCompent<Image>("Content (1)/Image_car");
        levelImg = RegistCompent<Image>("Content (1)/Image_level");
        stageImg = RegistCompent<Image>("Content (1)/Image_stage");
        coinImg = RegistCompent<Image>("Content (1)/Image_cion");
        diamondImg = RegistCompent<Image>("Content (1)/Image_diamond");
        carNumImg = RegistCompent<Image>("Content (1)/Image_carNum");
        Image_AdCoin = RegistCompent<Image>("Content (1)/Image_AdCoin");
        Image_MultiCarNum = RegistCompent<Image>("Content (1)/Image_MultiCarNum");

        yesBtn = RegistBtnAndClick("Content (1)/btns/yesBtn", onYesBtnClick);
        skipGuideBtn = RegistBtnAndClick("Content (1)/btns/guideBtn", onSkipGuideBtnClick);
        cleanBtn = RegistBtnAndClick("Content (1)/btns/clearBtn", onCleanDataBtnClick);

        // The clean-data confirmation is shown by onCleanDataBtnClick and hidden by its yes and
        // cancel buttons.
        CleanDataTips = RegistCompent<Transform>("Content (1)/CleanDataTips").gameObject;
        RegistBtnAndClick("Content (1)/CleanDataTips/CleanDataTips/yesBtn", onCleanYesBtnClick);
        RegistBtnAndClick("Content (1)/CleanDataTips/CleanDataTips/CancelBtn", onCleanCancelBtnClick);
        // These row counts fix the car and level ranges as of Awake.
        MaxCarCount = Tools.TableReader.GetTableTotleRowNum("car");
        MaxPlayerLv = Tools.TableReader.GetTableTotleRowNum("UserLevelData");

        RegistBtnAndClick("Content (1)/btns/WebViewBtn", OnWebViewBtnClick);
        RegistBtnAndClick("Content (1)/btns/testFight", OnTestFight);
    }

    /// <summary>
    /// Clears the trash-guide completion flag, then triggers the ResetTrashGuide event.
    /// </summary>
    void OnTestFight(string obj)
    {
        Global.gPlayerData.IsCompleteTrashGuide = false;
        EventManager.Trigger("ResetTrashGuide");
    }

    /// <summary>
    /// The bound is the matchRoadMax config value. Negatives are set to 1, but 0 itself passes
    /// unchanged, unlike the car and stage fields.
    /// </summary>
    void InputField_MultiCarNumChange(string txt)
    {
        if (!string.IsNullOrEmpty(txt))
        {
            int matchLevel = 0;
            try
            {
                int RoadMax = Excel_Conf.GetConfigIntValue(Excel_Conf.matchRoadMax);
                matchLevel = int.Parse(txt);
                if (matchLevel < 0)
                {
                    matchLevel = 1;
                    InputField_MultiCarNum.text = matchLevel.ToString();
                }
                else if (matchLevel > RoadMax)
                {
                    matchLevel = RoadMax;
                    InputField_MultiCarNum.text = matchLevel.ToString();
                }
                Image_MultiCarNum.color = rightColor;
                is_MultiCarNumValueValid = true;
            }
            catch (System.Exception e)
            {
                Image_MultiCarNum.color = wrongColor;
                is_MultiCarNumValueValid = false;
            }
        }
        else
        {
            Image_MultiCarNum.color = rightColor;
            is_MultiCarNumValueValid = true;
        }
        UpdateYesBtn();
    }

    /// <summary>
    /// Ad-coin count: negatives become 0 and there is no upper bound. A valid value is passed to
    /// ChangeAdCoin on yes.
    /// </summary>
    void InputField_AdCoinNumChange(string txt)
    {
        if (!string.IsNullOrEmpty(txt))
        {
            int adCoin = 0;
            try
            {
                adCoin = int.Parse(txt);
                if (adCoin < 0)
                {
                    adCoin = 0;
                    InputField_AdCoinNum.text = adCoin.ToString();
                }
                Image_AdCoin.color = rightColor;
                isAdCoinNumValueValid = true;
            }
            catch (System.Exception e)
            {
                Image_AdCoin.color = wrongColor;
                isAdCoinNumValueValid = false;
            }
        }
        else
        {
            Image_AdCoin.color = rightColor;
            isAdCoinNumValueValid = true;
        }
        UpdateYesBtn();
    }
    /// <summary>
    /// Same lower-bound-only clamp as the diamond field.
    /// </summary>
    void CarNumInputChange(string txt)
    {
        if (!string.IsNullOrEmpty(txt))
        {
            int carNum = 0;
            try
            {
                carNum = int.Parse(txt);
                if (carNum < 0)
                {
                    carNum = 0;
                    carNumInput.text = carNum.ToString();
                }
                carNumImg.color = rightColor;
                isCarNumValueValid = true;
            }
            catch (System.Exception e)
            {
                carNumImg.color = wrongColor;
                isCarNumValueValid = false;
            }
        }
        else
        {
            carNumImg.color = rightColor;
            isCarNumValueValid = true;
        }
        UpdateYesBtn();
    }


    /// <summary>
    /// Switches to UIWebView; this panel is closed rather than left under it.
    /// </summary>
    void OnWebViewBtnClick(string obj)
    {
        PageMgr.ClosePage<UIDebugContent>();
        PageMgr.ShowPage<UIWebView>();
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    /// <summary>
    /// Reset on each activation because onSkipGuideBtnClick disables the button. The button is
    /// usable only while the guide is incomplete.
    /// </summary>
    public override void Active()
    {
        base.Active();
        if (Global.gPlayerData.iGuideId != GuideEnum.Complete)
        {
            skipGuideBtn.interactable = true;
        }
        else
        {
            skipGuideBtn.interactable = false;
        }
    }

    public override void Hide()
    {
        base.Hide();
    }
}
