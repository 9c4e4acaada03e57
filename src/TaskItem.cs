/*
 * Drives one row of a task list. updateItem picks the data list from the parent view's type, fills
 * in the task's text, icon, progress and reward, and decides whether the reward can be claimed.
 * The button handler pays that coin or diamond reward, sets IsGet on the task's progress entry,
 * and fires RefreshTaskList and RefreshTaskRedPoint. Init must run first, because it caches every
 * child component and the parent view.
 */
using Game;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : ItemCell
{
    private Text desc;
    private Text count;
    private Slider slider;
    private Button button;
    private Text priceText;
    private Image diamondIconImg;
    private ShopLockEnum curState;
    private int awardCount = 0;
    private bool canReceive;
    private TaskDesc taskData;
    /// <summary>
    /// 父节点 决定是显示循环任务列表还是成就列表
    /// </summary>
    private TaskListView parent;
    private Text m_TaskName;
    private Image m_Icon;
    private Text m_GetText;
    private Text m_ButtonText;

    public override void Init(GameObject go)
    {
        base.Init(go);

        desc = transform.Find("desc").GetComponent<Text>();
        m_TaskName = transform.Find("taskName").GetComponent<Text>();
        m_Icon= transform.Find("icon").GetComponent<Image>();
        count = transform.Find("Slider/count").GetComponent<Text>();
        slider = transform.Find("Slider").GetComponent<Slider>();
        m_GetText = transform.Find("GetTxt").GetComponent<Text>();
        m_GetText.SetText("GetReward2");
        m_GetText.gameObject.SetActive(false);
        button = transform.Find("Button").GetComponent<Button>();
        button.onClick.AddListener(delegate ()
        {//领钱
            onButtonClick();
        });
        priceText= transform.Find("Button/priceText").GetComponent<Text>();
        this.diamondIconImg = transform.Find("Button/DiamondIcon").GetComponent<Image>();
        // The row must sit four levels below the object that carries the TaskListView, because
        // updateItem reads this parent's type to choose its data.
        parent = transform.parent.parent.parent.parent.GetComponent<TaskListView>();
        m_ButtonText = transform.Find("Button/txt").GetComponent<Text>();
        m_ButtonText.SetText("GetReward1");
    }

    private void onButtonClick()
    {
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false);
        // The click sound plays even when nothing can be claimed; only updateItem sets canReceive.
        if (!canReceive)
        {
            return;
        }
        if (curState == ShopLockEnum.Coin)
        {
            Global.gPlayerData.ChangeMoney(awardCount);
            MoneyEffectMgr.GetInstance().ShowMoneyEffect(UITask.Inst.GetCurrency().MoneyTrans.position, MoneyType.Money);
        }
        else if (curState == ShopLockEnum.Diamond)
        {
            MoneyEffectMgr.GetInstance().ShowMoneyEffect(UITask.Inst.GetCurrency().DiamondTrans.position, MoneyType.Diamond);
            Global.gPlayerData.ChangeDiamond(awardCount);
            ThirdPartAppLogEventTool.SendGetCoins("钻石", "任务奖励", awardCount, Global.gPlayerData.iOwnDiamond);
        }
        // updateItem reads IsGet on the next refresh to hide the button and show the collected
        // label.
        if (Global.gPlayerData.TaskInfoDic.ContainsKey(taskData.ID))
        {
            Global.gPlayerData.TaskInfoDic[taskData.ID].IsGet = true;
        }
        //刷新UI
        EventManager.Trigger("RefreshTaskList", taskData);
        EventManager.Trigger("RefreshTaskRedPoint");
    }

    public override void updateItem(int index)
    {
        // Cleared first so that the early return below leaves no claimable state behind from a
        // previous call.
        canReceive = false;
        base.updateItem(index);
        //父节点的不同列表中含有的数据类型不同
        List<TaskDesc> datas = null;
        // Compares runtime types, not instances: a parent of the same class as taskListView reads
        // that view's datas, and any other class reads taskListView2's.
        if (parent.GetType() == UITask.taskListView.GetType())
            datas = UITask.taskListView.datas;
        else
            datas = UITask.taskListView2.datas;
        if (index >= datas.Count)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);

        taskData = datas[index];

        // complete_condition holds two numbers split by '|'; the second is the target count, which
        // is parsed again below.
        int[] completes = Util.Str2IntArray(taskData.complete_condition, '|');
        desc.SetText(taskData.task_desc, completes[1], completes[0]);
        m_TaskName.SetText(taskData.task_name);
        m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Task/" + taskData.mission_icon);

        int cur;
        bool isGet;
        if (Global.gPlayerData.TaskInfoDic.ContainsKey(taskData.ID))
        {
            TaskProgressInfo taskInfo = Global.gPlayerData.TaskInfoDic[taskData.ID];
            cur = taskInfo.currentNum;
            isGet = taskInfo.IsGet;
        }
        else//刚解锁的任务
        {
            cur = 0;
            isGet = false;
        }

        int max = int.Parse(taskData.complete_condition.Split('|')[1]);

        // For example, condition "5|10" with currentNum 12 is clamped to 10, which shows (10/10)
        // and a full slider; canReceive is then true unless IsGet is set.
        if (cur >= max)
        {
            cur = max;
        }

        count.text = $"({cur}/{max})";
        slider.value = ((float)cur / max);
        canReceive = (!isGet) && (cur >= max);
        #region 道具相关        
        // comm_award is "type|amount", where type 1 pays coins and type 2 pays diamonds, each with
        // its matching icon; for example, "2|30" pays 30 diamonds.
        string[] rewards = taskData.comm_award.Split('|');
        int type = int.Parse(rewards[0]);
        awardCount = int.Parse(rewards[1]);
        priceText.FormatCoin(awardCount, 2, null, 0);//数值
        if (type == 1)//金钱
        {
            this.curState = ShopLockEnum.Coin;
            diamondIconImg.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/money");
        }
        else if (type == 2)//钻石
        {
            this.curState = ShopLockEnum.Diamond;
            diamondIconImg.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/diamond");
        }
        #endregion

        // Once iMaxLockedCarId reaches accept_level, a collected task shows only the collected
        // label, and an uncollected one shows a button that is enabled only when the reward is
        // claimable. Before that, the button stays visible but disabled, with its price replaced
        // by unLock.
        if (Global.gPlayerData.iMaxLockedCarId >= taskData.accept_level)
        {//暂且解锁，为了显示领取
            button.interactable = (canReceive);
            m_GetText.gameObject.SetActive(isGet);
            button.gameObject.SetActive(!isGet);
        }
        else
        {//需要解锁
            button.interactable = false;
            m_GetText.gameObject.SetActive(false);
            button.gameObject.SetActive(true);
            priceText.SetText("unLock");
        }
    }

}
