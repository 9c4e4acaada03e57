/*
 * Pop-up tip that, on each Refresh, sets its text from the page data and slides its background
 * from y 230 to 357 over 0.3 seconds. It then closes itself when the DelayHideTips timer fires.
 * TipsMgr's IsPlayTween stays true from the start of the slide until that close.
 */
using DG.Tweening;
using Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITips : UIPage
{
    private Text m_ContentText;
    private Transform m_BgGameTrans;
    const int StartH = 230;
    const int EndH = 357;
    Tween m_FinishTween;
    public UITips() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UITips";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        m_BgGameTrans = RegistCompent<Transform>("bg");
        m_ContentText = RegistCompent<Text>("bg/TitleText");

    }

    public override void Refresh()
    {
        base.Refresh();
        // m_data must be a List<object> holding the text and then an object[] of format arguments;
        // any other shape throws here.
        List<object> data = m_data as List<object>;
        string text = (string)data[0];
        object[] args = (object[])data[1];
        m_ContentText.SetText(text, args);
        float tweenValue = StartH;
        TipsMgr.GetInstance().IsPlayTween = true;
        // Killing a running slide lets a new tip restart from 230, instead of two tweens writing
        // the position at once.
        if (m_FinishTween != null)
            m_FinishTween.Kill();
        m_FinishTween = DOTween.To(
            () => tweenValue,
            (x) => tweenValue = x,
            EndH,
            0.3f);
        m_FinishTween.SetEase(Ease.InSine);
        m_FinishTween.OnUpdate(() => { m_BgGameTrans.localPosition = new Vector3(0, tweenValue, 0); });
        m_FinishTween.OnComplete(() => {
            //动画播放完隐藏
            TimerMgr.Instance.AddTimer("DelayHideTips", 1, HideTips);
        });
        
    }

    void HideTips()
    {
        TipsMgr.GetInstance().IsPlayTween = false;
        PageMgr.ClosePage<UITips>();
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
