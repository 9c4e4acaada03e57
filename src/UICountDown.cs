/*
 * Runs the three-second start countdown. Refresh resets the count to 3, shows it with a shrink
 * tween and registers a repeating 0.5 s timer. Each tick decrements and re-animates until the
 * count reaches 0. ProcessEnd then removes the timer, swaps to the fight and progress pages, and
 * starts the car and scene managers. Active either blocks UI input and resets the shot buff, or in
 * test mode ends at once.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class UICountDown : UIPage
{
    int m_MaxTime = 3;

    Text m_TimeText;
    int m_CurTime;
    TweenerCore<float, float, FloatOptions> tween;
    public UICountDown() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/CountDown";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        m_TimeText = RegistCompent<Text>("TimeText");
    }

    public override void Refresh()
    {
        base.Refresh();

        m_CurTime = m_MaxTime;
        m_TimeText.text = m_CurTime.ToString();
        TweenText();

        // The key must match the one ProcessEnd destroys. Ticks fire every 0.5 s, so 3, 2, 1 and
        // then the end take 1.5 s in total.
        TimerMgr.Instance.AddTimerRepeat("CountDownKey", 0.5f, UpdateTime);
    }

    public override void Active()
    {
        base.Active();
        if (GameInit.g_Init.isTest)
            ProcessEnd();
        else
            ProcessStart();
    }

    public override void Hide()
    {
        base.Hide();
    }

    void UpdateTime()
    {
        m_CurTime--;
        if (m_CurTime <= 0)
            ProcessEnd();
        else
            ProcessUpdate();
    }
        

    void ProcessStart()
    {
        UIRoot.Instance.EnableEventSystem(false);
        PowerUpMgr.ResetShotBuff();
    }

    void ProcessUpdate()
    {
        TweenText();
        m_TimeText.text = m_CurTime.ToString();
    }

    void ProcessEnd()
    {
        TimerMgr.Instance.Destroy("CountDownKey");
        m_CurTime = 0;
        PageMgr.ClosePage<UICountDown>();
        PageMgr.ShowPage<UIFight>();
        PageMgr.ShowPage<UIProgress>();

        CarMgr.GetInstance().StartPlay();

        SceneObjMgr.GetInstance().Start();
    }

    void TweenText()
    {
        var number = 2f;
        if (tween != null) tween.Kill();

        // Tweens a captured local from 2 to 1 in 0.5 s, which is one timer tick, so each number
        // shrinks from double size to normal before the next appears.
        tween = DOTween.To(() => { return number; }, x => number = x, 1, 0.5f);
        tween.SetEase(Ease.InSine);

        tween.OnUpdate(
            () =>
            {
                m_TimeText.transform.localScale = new Vector3(number, number, number);
            }
        );
        
        SoundMgr.GetInstance().Play2DSound(AudioType.Start01, false);

    }
}
