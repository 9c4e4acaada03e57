/*
 * A fight prompt shown during the guide. The Fight button starts invisible and disabled, fades in
 * after a 5 second timer, and on click closes the page and resumes the race. Refreshing the page
 * parks the UIGuide overlay and sets the player's guide step to Guide02.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIGuideFight : UIPage
{
    private Button m_FightBtn;
    private Text m_FightText;
    private Image m_FightImage;
    private Color m_Color;

    private DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> tween;
    public UIGuideFight() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIGuideFight";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        m_Color = new Color(1, 1, 1, 0);
        m_FightBtn = RegistBtnAndClick("FightButton", OnFightBtn);
        m_FightBtn.interactable = false;
        m_FightImage = RegistCompent<Image>("FightButton");
        m_FightImage.color = m_Color;
        RegistCompent<Text>("XinShouZhiDao/Text").SetText("TrunRight");
        RegistCompent<Text>("XinShouZhiDao/Text1").SetText("TrunLeft");
        m_FightText = RegistCompent<Text>("FightButton/Text");
        m_FightText.SetText("play");
        m_FightText.color = m_Color;

        // The timer is registered once, in Awake, so the delay counts from when the page is
        // created, not from each Refresh.
        TimerMgr.Instance.AddTimer("UIGuideFight", 5f, DelayShowFightBtn);
    }

    private void DelayShowFightBtn()
    {
        float alpha = 0;
        // Any running fade is killed first, so two tweens never write the same color.
        if (tween != null)
        {
            tween.Kill();
        }
        tween = DOTween.To(() => { return alpha; }, x =>
        {
            alpha = x;
        }, 1, 0.5f).SetEase(Ease.InSine).OnUpdate(() =>
        {
            // The shared m_Color carries the alpha to both the image and the text. The button
            // becomes clickable only once the fade completes.
            m_Color.a = alpha;
            m_FightImage.color = m_Color;
            m_FightText.color = m_Color;
        }).OnComplete(() =>
        {
            m_FightBtn.interactable = true;
        });
    }

    private void OnFightBtn(string obj)
    {
        PageMgr.ClosePage<UIGuideFight>();
        RaceMgr.Inst.StartContinue();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (UIGuide.instance != null)
        {
            UIGuide.instance.SetPosition(false);
        }
        Global.gPlayerData.iGuideId = GuideEnum.Guide02;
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
