/*
 * Shows a scrolling list of the tasks of one type from the task table, ordered by each task's
 * progress in the player's saved data. Awake finds the list and calls OnInit, so subclasses set
 * curType there. Start then loads the tasks of that type, sorts them and creates one TaskItem row
 * per task. Later refresh calls re-sort the same list in place and redraw the rows, and refreshEx
 * first marks one task as claimed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game;
using DG.Tweening;
using UnityEngine.EventSystems;
using Common;
using Game.SceneStates;

public class TaskListView : MonoBehaviour
{
    /// <summary>
    /// Filled by getData in Start; the row count given to the scroll list is its size at that
    /// moment.
    /// </summary>
    public List<TaskDesc> datas;
    protected VerticalScrollMove _UiList;
    protected int curType = 1;   // 1表示主线 2表示其他任务

    public TaskListView()
    {

    }


    // 初始化
    protected virtual void OnInit()
    {

    }

    protected virtual void OnStart()
    {
    }

    private void Awake()
    {
        // Expects a child named ScrollView that carries VerticalScrollMove; without it the later
        // refresh calls throw.
        _UiList = transform.Find("ScrollView").GetComponent<VerticalScrollMove>();
        OnInit();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public virtual void refresh()
    {
        // When the data is empty or not yet loaded, both sorting and redrawing are skipped.
        if(datas != null && datas.Count > 0)
        {
            sort();
            _UiList.Refresh();
        }
    }

    public virtual void refreshEx(TaskDesc taskData)
    {
        int targetNum;
        int taskID;
        string [] conditions = null;
        taskID = taskData.ID;
        // complete_condition is split on '|' and its second part is read as the target count. A
        // condition with fewer than two parts, or with a non-numeric second part, throws here.
        // Example: "x|5" gives 5.
        conditions = taskData.complete_condition.Split('|');
        targetNum = int.Parse(conditions[1]);
        // Setting receiveNum to the target makes getState report the task as claimed (0), so it
        // sinks below the open tasks. A task with no progress entry is left unchanged and still
        // sorts as in progress.
        if (Global.gPlayerData.TaskInfoDic.ContainsKey(taskID))
        {
            TaskProgressInfo info = Global.gPlayerData.TaskInfoDic[taskID];
            info.receiveNum = targetNum;
        }
        sort();
        _UiList.Refresh();
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    protected void getData()
    {
        // Takes every table task whose task_type matches curType, which is 1 unless a subclass
        // changes it.
        datas = TableMgr.GetInstance().GetTaskDescList().FindAll(x => x.task_type == curType);
    }

    /// <summary>
    /// 2 = finished but unclaimed, 1 = in progress, 0 = claimed. A task without progress info
    /// (newly unlocked) is in progress, as its row shows it.
    /// </summary>
    private int getState(TaskProgressInfo x)
    {
        if (x == null)
        {
            return 1;
        }
        if(x.currentNum >= x.targetNum)
        {
            if(x.receiveNum >= x.targetNum)
            {
                return 0;
            }
            else
            {
                return 2;
            }
        }
        else
        {
            return 1;
        }
    }

    // 排序
    private void sort()
    {
        // Higher state first, so claimable tasks lead, then in-progress (with tasks without
        // progress info), then claimed; ties go by ascending ID.
        datas.Sort((a, b) =>
        {
            // States are compared only when at least one side has progress info. With neither,
            // both would be state 1, so ID order alone gives the same result.
            if (Global.gPlayerData.TaskInfoDic.ContainsKey(a.ID) || Global.gPlayerData.TaskInfoDic.ContainsKey(b.ID))
            {
                TaskProgressInfo infoA = Global.gPlayerData.TaskInfoDic.ContainsKey(a.ID) ? Global.gPlayerData.TaskInfoDic[a.ID] : null;
                TaskProgressInfo infoB = Global.gPlayerData.TaskInfoDic.ContainsKey(b.ID) ? Global.gPlayerData.TaskInfoDic[b.ID] : null;
                int stateA = getState(infoA);
                int stateB = getState(infoB);
                // Returning 1 places a after b. Example: a claimed (0) and b claimable (2) gives
                // 1, so b comes first.
                if (stateA < stateB)
                {
                    return 1;
                }
                else if(stateA == stateB)
                {
                    if (a.ID > b.ID)
                    {
                        return 1;
                    }
                    else if (a.ID == b.ID)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (a.ID > b.ID)
                {
                    return 1;
                }
                else if (a.ID == b.ID)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
        });
    }

    private void Start()
    {
        // 获取数据
        getData();
        // Sorting before InitListData lets the rows be created in display order.
        sort();
        _UiList.InitListData<TaskItem>(datas.Count);
        OnStart();
    }
}
