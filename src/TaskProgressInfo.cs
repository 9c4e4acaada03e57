using System.Security.Cryptography;
using UnityEngine;

[System.Serializable]
public class TaskProgressInfo
{
    /// <summary>
    /// 任务ID
    /// </summary>
    public int taskID;
    /// <summary>
    /// 任务类型
    /// </summary>
    public int taskType;
    /// <summary>
    /// 任务子类型
    /// </summary>
    public int taskSubType;
    /// <summary>
    /// 任务条件
    /// </summary>
    public int condition;
    /// <summary>
    /// 目标数量
    /// </summary>
    public int targetNum;
    /// <summary>
    /// 当前数量
    /// </summary>
    public int currentNum;

    /// <summary>
    /// 领取数量 签到需要用到
    /// </summary>
    public int receiveNum;

    /// <summary>
    /// 是否领取过
    /// </summary>
    public bool IsGet;

    /// <summary>
    /// A claimed task starts with receiveNum equal to targetNum so it reads as collected.
    /// </summary>
    public TaskProgressInfo(int taskID, int taskType, int taskSubType, int condition, int targetNum, int currentNum, bool isGet = false)
    {
        this.taskID = taskID;
        this.taskType = taskType;
        this.taskSubType = taskSubType;
        this.condition = condition;
        this.targetNum = targetNum;
        this.currentNum = currentNum;
        this.IsGet = isGet;
        if(this.IsGet)
        {
            receiveNum = targetNum;
        }
    }

    /// <summary>
    /// 判断是否增加红点
    /// </summary>
    public bool JudgeShowRedPoint()
    {
        // Red dot only for a reached target that was not yet collected.
        return currentNum >= targetNum && !IsGet;
    }
}
