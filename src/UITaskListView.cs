/*
 * A TaskListView whose OnInit sets curType to the everyday task type.
 */
using Game;
using Game.TimerType;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 首页有钱赚的ListView
/// </summary>
public class UITaskListView : TaskListView
{
    protected override void OnInit()
    {
        this.curType = (int)TaskTypeEnum.EveryDay;
    }
}
