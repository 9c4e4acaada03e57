/*
 * A hint page for the race speed items, with one OK button that closes it. Hiding the page by any
 * route marks the hint as shown and resumes the race.
 */
using UnityEngine.UI;

public class UIGuideMatchFight : UIPage
{
    public UIGuideMatchFight() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIGuideMatchFight";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(UnityEngine.GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }

    private void registerCompents()
    {
        RegistCompent<Text>("TitleLabel").SetText("littleHint");

        RegistCompent<Text>("NameSpeedUp").SetText("speed");
        RegistCompent<Text>("NameSpeedDown").SetText("speedDown");

        RegistCompent<Text>("speedUpDesc").SetText("hintSpeedUpDesc");
        RegistCompent<Text>("speedDownDesc").SetText("hintSpeedDownDesc");

        RegistBtnAndClick("btnOk", OnBtnOk);
    }

    private void OnBtnOk(string obj)
    {
        PageMgr.ClosePage<UIGuideMatchFight>();
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public override void Active()
    {
        base.Active();
    }

    public override void Hide()
    {
        base.Hide();
        // Done in Hide rather than in OnBtnOk, so every close path records the flag and calls
        // StartContinue.
        Global.gPlayerData.IsShowGuideMatchFightPanel = true;
        RaceMgr.Inst.StartContinue();
    }
}
