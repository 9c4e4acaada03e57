/*
 * Keeps the saved task progress in Global.gPlayerData.TaskInfoDic in step with the task table and
 * advances it from game events. Init fills or extends the dictionary, clears daily tasks once the
 * saved day has passed, and only then subscribes the handlers, so events raised before Init are
 * not counted. The CombinationCar, GetCar and DragCreateCar handlers raise matching counters and
 * trigger RefreshTaskRedPoint when one reaches its target. JudgeShowRedPoint lets the UI ask
 * whether any task is ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskMgr
{
    private static TaskMgr g_Instance = null;

    public static TaskMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new TaskMgr();
        }
        return g_Instance;
    }

    public void Init()
    {
        if (Global.gPlayerData.TaskInfoDic.Count == 0)
        {
            InitTaskInfoDic();
        }else if (Global.gPlayerData.TaskInfoDic.Count != Game.TableMgr.GetInstance().GetTaskDescList().Count)
        {
            AddTaskInfoDic();
        }


        // Only calendar dates are compared: saved at 23:50 and started at 00:10 the next day, the
        // dates differ and daily tasks are cleared. The full timestamp is then stored.
        if (Global.gPlayerData.everyDayTask.Date != DateTime.Now.Date)
        {
            Reset();
            Global.gPlayerData.everyDayTask = DateTime.Now;
        }

        EventManager.Add("CombinationCar", UpdateTask);
        EventManager.Add<int>("GetCar", GetCar);
        EventManager.Add<int>("DragCreateCar", DragCreateCar);
    }

    /// <summary>
    /// None checks every entry, and any other type checks only entries of that type. The first
    /// entry reporting a red point returns true, and an empty dictionary gives false.
    /// </summary>
    public bool JudgeShowRedPoint(TaskTypeEnum type)
    {

        var data = Global.gPlayerData.TaskInfoDic;
        if (type == TaskTypeEnum.None)
        {
            foreach (var item in data)
            {
                if (item.Value.JudgeShowRedPoint())
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (var item in data)
            {
                if (item.Value.taskType == (int)type)
                {
                    if (item.Value.JudgeShowRedPoint())
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    #region private

    private void InitTaskInfoDic()
    {
        int targetNum;
        int conditionNum;
        int taskID;
        string[]array = null;
        List<TaskDesc>taskList = Game.TableMgr.GetInstance().GetTaskDescList();
        for (int i = 0; i < taskList.Count; i++)
        {

            taskID = taskList[i].ID;
            // complete_condition holds two integers split by '|', condition first: "3|10" gives
            // conditionNum 3 and targetNum 10. Parsing happens before the ContainsKey check, so
            // every row must parse; a non-numeric part or a missing '|' throws.
            array = taskList[i].complete_condition.Split('|');
            conditionNum = int.Parse(array[0]);
            targetNum = int.Parse(array[1]);
            if (!Global.gPlayerData.TaskInfoDic.ContainsKey(taskID))
            {

                TaskProgressInfo taskProgressInfo = new TaskProgressInfo(taskList[i].task_id, taskList[i].task_type, taskList[i].task_subtype, conditionNum, targetNum, 0, false);
                Global.gPlayerData.TaskInfoDic.Add(taskID, taskProgressInfo);
            }
        }
    }

    private void AddTaskInfoDic()
    {
        int targetNum;
        int conditionNum;
        int taskID;
        string[] array = null;
        List<TaskDesc> taskList = Game.TableMgr.GetInstance().GetTaskDescList();
        for (int i = 0; i < taskList.Count; i++)
        {

            taskID = taskList[i].ID;
            // Only rows whose ID is absent are parsed and added, so existing progress is kept.
            if (!Global.gPlayerData.TaskInfoDic.ContainsKey(taskID))
            {
                array = taskList[i].complete_condition.Split('|');
                conditionNum = int.Parse(array[0]);
                targetNum = int.Parse(array[1]);
                TaskProgressInfo taskProgressInfo = new TaskProgressInfo(taskList[i].task_id, taskList[i].task_type, taskList[i].task_subtype, conditionNum, targetNum, 0, false);
                Global.gPlayerData.TaskInfoDic.Add(taskID, taskProgressInfo);
            }

        }
    }

    /// <summary>
    /// Clears progress, received count and the claimed flag for EveryDay tasks only; other task
    /// types keep their progress.
    /// </summary>
    private void Reset()
    {
        foreach (var item in Global.gPlayerData.TaskInfoDic)
        {
            if (item.Value.taskType == (int)TaskTypeEnum.EveryDay)
            {
                item.Value.currentNum = 0;
                item.Value.receiveNum = 0;
                item.Value.IsGet = false;
            }
        }
    }

    private void ResetEveryDayTask()
    {
        // True only within the last second before midnight: at 23:59:59.5, one second later falls
        // on the next day, so Day differs and daily tasks are cleared.
        DateTime nextDate = DateTime.Now.AddSeconds(1);

        DateTime currentData = DateTime.Now;
        if (nextDate.Day != currentData.Day)
        {
            Reset();
        }
    }
    private void UpdateTask()
    {
        bool isShowRedDot = false;
        foreach (var item in Global.gPlayerData.TaskInfoDic)
        {
            if (item.Value.taskSubType == (int)TaskSubTypeEnum.CombineTime)
            {
                item.Value.currentNum += 1;
                // Matches on subtype alone, across all task types. Equality means the event fires
                // only on the step that reaches the target: with target 5, going from 4 to 5
                // triggers and going from 5 to 6 does not, while counting continues.
                if (item.Value.currentNum == item.Value.targetNum)
                {
                    isShowRedDot = true;
                }
            }
        }
        if (isShowRedDot)
        {
            EventManager.Trigger("RefreshTaskRedPoint");
        }
    }

    private void GetCar(int level)
    {
        bool isShowRedDot = false;
        foreach (var item in Global.gPlayerData.TaskInfoDic)
        {
            // Counts only Tmp tasks whose condition equals the car level, with the same red point
            // rule as UpdateTask.
            if (item.Value.taskType == (int)TaskTypeEnum.Tmp && item.Value.condition == level)
            {
                item.Value.currentNum += 1;
                if (item.Value.currentNum == item.Value.targetNum)
                {
                    isShowRedDot = true;
                }
            }
        }
        if (isShowRedDot)
        {
            EventManager.Trigger("RefreshTaskRedPoint");
        }
    }

    private void DragCreateCar(int carid)
    {
        CarDesc carData = Game.TableMgr.GetInstance().GetCarDesc(carid);

        // A dragged-out car counts like an obtained car of its table level.
        GetCar(carData.level);
    }
    #endregion
}
