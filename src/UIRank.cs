/*
 * Leaderboard page with two tabs, endless distance and map level, each a list view that fetches
 * its own data. When data arrives, the list views call RefreshRankData. That fills the player's
 * own rank row and starts a per-second countdown to the next rank refresh. Tab clicks swap which
 * list and checkmark are active, and they are ignored while the visible list is being dragged.
 */
using Common;
using DG.Tweening;
using Game;
using Game.SceneStates;
using UnityEngine;
using UnityEngine.UI;

public class UIRank : UIPage
{
    #region 页面控件

    private Button m_CloseBtn;
    private Toggle[] toggleArr;
    private UIRankMapLevelListView m_MapLevelView;
    private UIRankEndLessListView m_EndLessView;
    private Text m_MyRankName;
    private Text m_MyRankScore;
    private Text m_MyRankNum;
    private Text m_RefreshTimeTxt;
    private float RefreshRankTime;
    #endregion

    private Button m_RankEndLessTabBtn = null;
    private Image m_RankEndLessTabMark = null;
    private Button m_MapLevelTabBtn = null;
    private Image m_MapLevelTabMark = null;
    /// <summary>
    /// Read by the list views' data callbacks; it is null until the first Awake.
    /// </summary>
    public static UIRank Inst;
    public UIRank() : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIRank";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        Inst = this;
        base.Awake(go);
        registerCompents();
        // Fills the own-rank row from whatever endless data is already stored, before any fetch
        // answers.
        SetMyRankInfo(RankType.EndLess);
    }

    // 初始化成员变量
    private void registerCompents()
    {
        //标题
        Text txtTitle = RegistCompent<Text>("Content/TitleLabel");
        ExtendTool.SetText(txtTitle, "Rank");
        ExtendTool.SetText(RegistCompent<Text>("Content/Toggles/Toggle/Label"), "endlessTitle");
        ExtendTool.SetText(RegistCompent<Text>("Content/Toggles/Toggle1/Label"), "Stage");
        // 排行列表
        m_EndLessView = RegistCompent<UIRankEndLessListView>("Content/panel1");
        m_MapLevelView = RegistCompent<UIRankMapLevelListView>("Content/panel2");
        // 关闭按钮
        m_CloseBtn = RegistBtnAndClick("Content/CloseBtn", OnCloseClick);
        // 我的信息
        m_MyRankName = RegistCompent<Text>("Content/my/name");
        m_MyRankNum = RegistCompent<Text>("Content/my/rank");
        m_MyRankScore = RegistCompent<Text>("Content/my/num");
        m_RefreshTimeTxt = RegistCompent<Text>("Content/refreshTime");
        m_RankEndLessTabBtn = RegistBtnAndClick("Content/Toggles/Toggle/Background", OnEndLessTabClick);
        m_RankEndLessTabMark = RegistCompent<Image>("Content/Toggles/Toggle/Background/Checkmark");
        m_MapLevelTabBtn = RegistBtnAndClick("Content/Toggles/Toggle1/Background", OnMapLevelTabClick);
        m_MapLevelTabMark = RegistCompent<Image>("Content/Toggles/Toggle1/Background/Checkmark");

        // The endless tab starts selected.
        m_RankEndLessTabMark.gameObject.SetActive(true);
        m_MapLevelTabMark.gameObject.SetActive(false);
    }

    private void OnMapLevelTabClick(string obj)
    {
        // The click is ignored while the endless list is being dragged, and when the map-level tab
        // is already marked.
        if (m_EndLessView.UiList.IsDraging == false)
        {
            if (m_MapLevelTabMark.gameObject.activeSelf == false)
            {
                m_MapLevelTabMark.gameObject.SetActive(true);
                m_RankEndLessTabMark.gameObject.SetActive(false);
                m_MapLevelView.gameObject.SetActive(true);
                m_EndLessView.gameObject.SetActive(false);
            }
        }
        
    }

    private void OnEndLessTabClick(string obj)
    {
        // The click is ignored while the map-level list is being dragged, and when the endless tab
        // is already marked.
        if (m_MapLevelView.UiList.IsDraging == false)
        {
            if (m_RankEndLessTabMark.gameObject.activeSelf == false)
            {
                m_RankEndLessTabMark.gameObject.SetActive(true);
                m_MapLevelTabMark.gameObject.SetActive(false);
                m_EndLessView.gameObject.SetActive(true);
                m_MapLevelView.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called from the list views' data callbacks.
    /// </summary>
    public void RefreshRankData(RankType type)
    {
        SetMyRankInfo(type);
        SetRankTime(type);
    }

    public void SetRankTime(RankType type)
    {
        if (type == RankType.EndLess)
        {
            RefreshRankTime = RankMgr.GetInstance().RefreshEndLessRankTime;
        }
        else
        {
            RefreshRankTime = RankMgr.GetInstance().RefreshMapLevelRankTime;
        }
        // Shows the remaining time at once, before the first timer tick.
        ExtendTool.SetText(m_RefreshTimeTxt, "RefreshTime", Util.ChageSecondsToMinutes((int)RefreshRankTime));
        // Only a positive time starts the countdown. Destroying the key first replaces any
        // countdown already running, so two never tick at once.
        if (RefreshRankTime > 0)
        {
            TimerMgr.Instance.Destroy("RankTimeKey");
            TimerMgr.Instance.AddTimerRepeat("RankTimeKey", 1.0f, UpdateTime);
        }
    }

    private void UpdateTime()
    {
        // Counts down one second per tick. For example, starting at 3 the ticks show 2 and then 1.
        // The third tick destroys the timer and sets the time to 0 without rewriting the label.
        RefreshRankTime -= 1;
        if (RefreshRankTime <= 0)
        {
            TimerMgr.Instance.Destroy("RankTimeKey");
            RefreshRankTime = 0;
            return;
        }
        ExtendTool.SetText(m_RefreshTimeTxt, "RefreshTime", Util.ChageSecondsToMinutes((int)RefreshRankTime));
    }

    private RankScoreData curMyRankData;

    /// <summary>
    /// The row shows "---" when no data of this type is stored, when the server reports mySort -1,
    /// or when RankMgr finds no entry for the player.
    /// </summary>
    public void SetMyRankInfo(RankType type)
    {
        if (Global.gPlayerData.RankDataDic.ContainsKey(type))
        {
            RankServerData serverData = Global.gPlayerData.RankDataDic[type];
            if (serverData.result.mySort == -1)
            {
                //本地自己
                m_MyRankName.text = "---";
                m_MyRankNum.text = "---";
                m_MyRankScore.text = "---";
            }
            else
            {
                //上传服务器
                RankScoreData tmpData = RankMgr.GetInstance().getMyRankData(type);
                if(tmpData != null)
                {
                    // sort is zero-based, so sort 0 shows rank 1.
                    m_MyRankNum.text = (tmpData.sort + 1).ToString();
                    // Endless scores are formatted as a distance, and map-level scores as a level
                    // text.
                    if (type == RankType.EndLess)
                    {
                        ExtendTool.FormatDistance(m_MyRankScore, tmpData.score);
                    }
                    else
                    {
                        ExtendTool.SetText(m_MyRankScore, "Level", tmpData.score);
                    }
                    m_MyRankName.text = tmpData.name;
                }
                else
                {
                    m_MyRankName.text = "---";
                    m_MyRankNum.text = "---";
                    m_MyRankScore.text = "---";
                }
            }
        }
        else
        {
            m_MyRankName.text = "---";
            m_MyRankNum.text = "---";
            m_MyRankScore.text = "---";
        }
    }

    private void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UIRank>();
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
