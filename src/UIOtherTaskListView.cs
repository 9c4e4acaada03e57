/*
 * Variant of the task list limited to achievement tasks; it hides its own object right after its
 * rows are built.
 */
using UnityEngine;
using Game;
using DG.Tweening;
using UnityEngine.EventSystems;
using Common;
using Game.SceneStates;

public class UIOtherTaskListView : TaskListView
{
    public UIOtherTaskListView()
    {

    }

    // 初始化
    protected override void OnInit()
    {
        curType = (int)TaskTypeEnum.Achievement;
    }

    protected override void OnStart()
    {
        gameObject.SetActive(false);
    }
}
