/*
 * Drives a side menu that slides its content between two anchored x positions while a dim
 * background fades in or out. Tapping the show button or the background toggles the menu, and each
 * menu button opens another page and slides the menu shut. Red points on the sign-in and task
 * buttons, plus a total red point, update on Refresh and on events subscribed only between Active
 * and Hide. The isTweening flag, cleared only when the longer background fade ends, makes toggle
 * taps wait for the current animation.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Game;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 侧边栏
/// </summary>
public class UIbroadside : UIPage
{
    public UIbroadside() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIbroadside";
    }

    #region System virtual function

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registCompents();
    }

    void registerEvent()
    {
        EventManager.Add("RefreshTaskRedPoint", RefreshTaskRedPointEvent);
        EventManager.Add("RefreshLoginRedPoint", RefreshLoginRedPoint);
        EventManager.Add("RefreshSignState", RefreshSignState);
        EventManager.Add(EventEnum.GetFeedBackReward, RefreshRecycleBtnShow);
    }

    void unRegisterEvent()
    {
        EventManager.Remove("RefreshTaskRedPoint", RefreshTaskRedPointEvent);
        EventManager.Remove("RefreshLoginRedPoint", RefreshLoginRedPoint);
        EventManager.Remove("RefreshSignState", RefreshSignState);
        EventManager.Remove(EventEnum.GetFeedBackReward, RefreshRecycleBtnShow);
    }

    void RefreshRecycleBtnShow()
    {
        // The recycle button shows only while iOwnDaiBi is positive; the same value also lights
        // the total red point.
        m_RecycleBtn.gameObject.SetActive(Global.gPlayerData.iOwnDaiBi > 0);
        RefreshTotalRedPoint();
    }

    void RefreshTaskRedPointEvent()
    {
        RefreshTaskRedPoint();
        // Besides the local red point, asks the server for the task list again.
        ServerMgr.GetInstance().SendServerTaskInfoList();
    }

    void RefreshSignState()
    {
        RefreshLoginRedPoint();
        RefreshTotalRedPoint();
    }

    void registCompents()
    {
        m_BgImage = RegistCompent<Image>("bg");
        // Starts hidden so the background does not catch taps; BgAlphaTween shows it for fades.
        m_BgImage.gameObject.SetActive(false);
        m_ContentTrans = RegistCompent<RectTransform>("Content");
        RegistBtnAndClick("Content/ShowBtn", onContentClick);
        // The background uses the toggle handler and is active only while the menu is open or
        // fading, so a tap on it closes the menu.
        RegistBtnAndClick("bg", onContentClick);
        RegistCompent<Text>("Content/group_v/SettingsBtn/time").SetText("Settings");
        RegistCompent<Text>("Content/group_v/LoginBtn/time").SetText("Login");
        RegistCompent<Text>("Content/group_v/TaskBtn/time").SetText("Task");
        m_LoginBtn = RegistBtnAndClick("Content/group_v/LoginBtn", onBtnLogin);
        m_TaskBtn = RegistBtnAndClick("Content/group_v/TaskBtn", onBtnTask);
        m_SettingsBtn = RegistBtnAndClick("Content/group_v/SettingsBtn", onBtnSettings);
        m_SignInRedPoint = RegistCompent<Image>("Content/group_v/LoginBtn/loginRedPoint");
        m_TaskRedPoint = RegistCompent<Image>("Content/group_v/TaskBtn/taskRedPoint");
        m_TotalRedPoint = RegistCompent<Image>("Content/RedPoint");
        m_TimeBtn = RegistBtnAndClick("Content/group_v/TimeBtn", onBtnTime);
        RegistCompent<Text>("Content/group_v/TimeBtn/time").SetText("Time_Warp");
        m_RecycleBtn = RegistBtnAndClick("Content/group_v/recycleBtn", onRecycleBtn);
        RegistCompent<Text>("Content/group_v/recycleBtn/time").SetText("recycleTitle");
    }

    private void onRecycleBtn(string obj)
    {
        PageMgr.ShowPage<UIFeedback>();
        PlayTweenAnimation(false);
    }

    private void onBtnTime(string obj)
    {
        PageMgr.ShowPage<UITimeItem>();
        PlayTweenAnimation(false);
    }

    void onContentClick(string obj)
    {
        // Taps are ignored until the running fade completes.
        if (!isTweening)
        {
            PlayTweenAnimation(!isOpen);
        }
    }

    void onBgClick(string obj)
    {
        if (!isTweening)
        {
            PlayTweenAnimation(false);
        }
    }

    void onBtnSettings(string obj)
    {
        PageMgr.ShowPage<UISettings>();
        PlayTweenAnimation(false);
    }

    void onBtnTask(string obj)
    {
        PageMgr.ShowPage<UITask>();
        PlayTweenAnimation(false);
    }

    void onBtnLogin(string obj)
    {
        PageMgr.ShowPage<UISignIn>();
        PlayTweenAnimation(false);
    }

    void onBtnRank(string obj)
    {
        PageMgr.ShowPage<UIRank>();
        PlayTweenAnimation(false);
    }

    public override void Refresh()
    {
        base.Refresh();
        // Snaps to the closed state without animation by resetting the flag, the position and the
        // background alpha to zero.
        this.isOpen = false;
        InitAllRedPoint();
        m_ContentTrans.anchoredPosition = closePos;
        Color color = m_BgImage.color;
        color.a = 0;
        m_BgImage.color = color;
    }

    #endregion

    public override void Active()
    {
        base.Active();
        registerEvent();
    }

    public override void Hide()
    {
        base.Hide();
        unRegisterEvent();
    }

    void PlayTweenAnimation(bool _isOpen)
    {
        // isOpen flips at the start, so the next toggle decides from the target state, not from
        // where the content currently is.
        isOpen = _isOpen;
        Vector3 v3Star = Vector3.zero;
        Vector3 v3End;
        if (isOpen)
        {
            v3End = openPos;
            v3Star = closePos;
        }
        else
        {
            v3End = closePos;
            v3Star = openPos;
        }
        // Set here and cleared only by the background fade, which at 0.28 s outlasts the 0.12 s
        // slide.
        isTweening = true;
        BgAlphaTween(isOpen);
        // Tweens a local copy of the start vector and copies it to anchoredPosition on each
        // update; opening moves x from -47 to 114.
        tween = DOTween.To(() => { return v3Star; },
                          x => { v3Star = x; },
                          v3End,
                          0.12f);

        tween.SetEase(Ease.InOutSine);
        tween.OnUpdate(
            delegate
                {
                    m_ContentTrans.anchoredPosition = v3Star;
                }
        );
        tween.OnComplete(
            delegate
            {
            }
        );

        // The time button's visibility is rechecked on every open or close against the level in
        // config open_timeItem_level.
        int playerLv = Global.gPlayerData.iPlayerLv;

        int limitLv = Util.Str2Int(TableMgr.GetInstance().GetConfDesc(Excel_Conf.open_timeItem_level).Value);
        m_TimeBtn.gameObject.SetActive(playerLv >= limitLv);
    }

    void BgAlphaTween(bool isOpen)
    {
        // Activated first so the fade is visible in both directions.
        m_BgImage.gameObject.SetActive(true);
        float star = 0f;
        float end = 0f;
        if (isOpen)
        {
            star = 0f;
            end = 0.5f;
        }
        else
        {
            star = 0.5f;
            end = 0f;
        }

        tweenAlpha = DOTween.To(() => { return star; },
                          x => { star = x; },
                          end,
                          0.28f);

        tweenAlpha.SetEase(Ease.Linear);
        tweenAlpha.OnUpdate(
            delegate
            {
                Color alphaColor = m_BgImage.color;
                alphaColor.a = star;
                m_BgImage.color = alphaColor;
            }
        );
        tweenAlpha.OnComplete(
            delegate
            {
                // Deactivates after a close fade so the hidden background stops catching taps;
                // isOpen here is the parameter captured for this tween.
                m_BgImage.gameObject.SetActive(isOpen);
                isTweening = false;
            }
        );
    }

    void InitAllRedPoint()
    {
        RefreshLoginRedPoint();
        RefreshTaskRedPoint();
        RefreshRecycleBtnShow();
    }

    void RefreshLoginRedPoint()
    {
        
        // Cached for RefreshTotalRedPoint, which repeats the network and login-data conditions
        // below.
        isLoginRedShow = !SignInMgr.GetInstance().IsSignIn;
        // The sign-in dot needs network and server login data; without either it stays hidden,
        // even if the player has not signed in.
        if (GameDefine.isNetAvail)
        {
            if (ServerMgr.GetInstance().LoginData == null)
            {
                m_SignInRedPoint.gameObject.SetActive(false);
            }
            else
            {
                m_SignInRedPoint.gameObject.SetActive(isLoginRedShow);
            }
        }
        else
        {
            m_SignInRedPoint.gameObject.SetActive(false);
        }

        // Each partial refresh ends by recomputing the total, so it never lags behind a single red
        // point.
        RefreshTotalRedPoint();
    }

    void RefreshTaskRedPoint()
    {
        isTaskRedShow = TaskMgr.GetInstance().JudgeShowRedPoint(TaskTypeEnum.All);
        m_TaskRedPoint.gameObject.SetActive(isTaskRedShow);
        RefreshTotalRedPoint();
    }

    void RefreshTotalRedPoint()
    {
        // Lit when any one of three sources is active: a shown sign-in dot, a task dot, or a
        // positive iOwnDaiBi.
        m_TotalRedPoint.gameObject.SetActive((GameDefine.isNetAvail && isLoginRedShow && ServerMgr.GetInstance().LoginData != null)|| isTaskRedShow|| Global.gPlayerData.iOwnDaiBi > 0);
    }

    private Button m_OpenOrCloseBtn;
    private Button m_TaskBtn;

    /// <summary>
    /// Anchored x positions of the content when closed and when open.
    /// </summary>
    Vector3 closePos = new Vector3(-47, 0, 0);
    Vector3 openPos = new Vector3(114, 0, 0);
    private Button m_LoginBtn;
    private Button m_RankBtn;
    private Button m_SettingsBtn;
    private RectTransform m_ContentTrans;
    private Image m_BgImage;
    /// <summary>
    /// Target state, set when an animation starts.
    /// </summary>
    bool isOpen = false;
    TweenerCore<UnityEngine.Vector3, UnityEngine.Vector3, DG.Tweening.Plugins.Options.VectorOptions> tween;
    TweenerCore<float, float, FloatOptions> tweenAlpha;
    /// <summary>
    /// True from the start of an animation until the background fade completes.
    /// </summary>
    bool isTweening = false;
    private Image m_SignInRedPoint;
    private Image m_TaskRedPoint;
    private Image m_TotalRedPoint;

    private bool isLoginRedShow = false;
    private bool isTaskRedShow = false;
    private Button m_RecycleBtn;
    private Button m_TimeBtn;
}
