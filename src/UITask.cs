/*
 * Runs the task page with two toggles and two list views, one for daily quests and one for
 * achievements. Toggle changes pick which view is current. While the page is active, each
 * "RefreshTaskList" event refreshes only the current view, updates both tab red points and saves
 * the player data. Static fields expose the page and its views to other code after Awake.
 */
using DG.Tweening;
using Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITask : UIPage
{
    #region 私有属性
    Button m_CloseBtn;
    Toggle[] toggleArr;
    static public UITaskListView taskListView;
    static public UIOtherTaskListView taskListView2;
    static public TaskListView curView;
    /// <summary>
    /// Set in Awake to the instance whose Awake ran most recently.
    /// </summary>
    static public UITask Inst;

    Image ToggleRedPoint;
    Image Toggle1RedPoint;

    #endregion

    #region 系统函数
    public UITask()
        : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UITask";
        topmode = UITopMode.AddTop;
        alphaBackground = UIAlphaBackground.DoAlpha;
    }
    public override void Awake(GameObject go)
    {
        base.Awake(go);
        Inst = this;
        registerCompents();
    }


    private void registerCompents()
    {
        this.RegistCompent<Text>("Content/TitleLabel").SetText("Task");

        ToggleRedPoint = this.RegistCompent<Image>("Content/Toggles/Toggle/toggleRedPoint");
        Toggle1RedPoint = this.RegistCompent<Image>("Content/Toggles/Toggle1/toggleRedPoint");

        this.m_CloseBtn = RegistBtnAndClick("Content/CloseBtn", OnCloseClick);

        Text desc = this.RegistCompent<Text>("Content/Toggles/Toggle/Label");
        desc.SetText("DailyQuest");
        Text desc1 = this.RegistCompent<Text>("Content/Toggles/Toggle1/Label");
        desc1.SetText("Achievement");

        Transform toggleTrans = this.RegistCompent<Transform>("Content/Toggles");

        taskListView = this.RegistCompent<UITaskListView>("Content/task");

        taskListView2 = this.RegistCompent<UIOtherTaskListView>("Content/Other");
        // Both views are activated here, and switching between tabs only changes curView.
        taskListView.gameObject.SetActive(true);
        taskListView2.gameObject.SetActive(true);

        curView = taskListView;
        // Toggles are collected in hierarchy order, and the first is switched on as the daily tab.
        toggleArr = toggleTrans.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggleArr.Length; i++)
        {
            if (i == 0)
            {
                toggleArr[i].isOn = true;
            }else
            {
                toggleArr[i].isOn = false;
            }
            toggleArr[i].onValueChanged.AddListener(ChangeValue);
        }
    }

    /// <summary>
    /// Runs for every toggle value change, both on and off, and scans for the toggle that is on.
    /// Index 0 selects the daily view, and any other index selects the achievement view.
    /// </summary>
    void ChangeValue(bool isOn)
    {
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false);
        for (int i = 0; i < toggleArr.Length; i++)
        {
            if (toggleArr[i].isOn)
            {
                if (i == 0)
                {
                    curView = taskListView;
                }
                else
                {
                    curView = taskListView2;
                }
            }
        }
    }

    void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UITask>();
    }
    /// <summary>
    /// Only the view chosen by the toggles receives the task update.
    /// </summary>
    public void refresh(TaskDesc taskData)
    {
        curView.refreshEx(taskData);
        RefreshRedPoint();
        Global.gPlayerData.SaveData();
    }

    public override void Active()
    {
        base.Active();
        // Subscribes only while active. Hide removes the same handler, so events raised while
        // hidden are not handled here.
        EventManager.Add<TaskDesc>("RefreshTaskList", refresh);
        taskListView.refresh();
        taskListView2.refresh();
        RefreshRedPoint(); 
    }

    public override void Hide()
    {
        base.Hide();
        EventManager.Remove<TaskDesc>("RefreshTaskList", refresh);
    }

    /// <summary>
    /// Each tab's red point is set independently from TaskMgr for its task type.
    /// </summary>
    private void RefreshRedPoint()
    {
        var showEveryday = TaskMgr.GetInstance().JudgeShowRedPoint(TaskTypeEnum.EveryDay);
        this.ToggleRedPoint.gameObject.SetActive(showEveryday);
        var showAchienvement= TaskMgr.GetInstance().JudgeShowRedPoint(TaskTypeEnum.Achievement);

        this.Toggle1RedPoint.gameObject.SetActive(showAchienvement);
    }

    #endregion
}
