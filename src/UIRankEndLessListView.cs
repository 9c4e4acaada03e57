/*
 * Endless leaderboard list that requests fresh rank data each time it is enabled, behind a mask
 * page. When there is no network, it shows a message instead. When the data arrives it builds the
 * rows once, updates the UIRank footer, scrolls toward the player's entry and redraws the rows.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Game;

public class UIRankEndLessListView : MonoBehaviour
{
    private VerticalScrollMove _UiList;
    /// <summary>
    /// Guards Init so the rows are created only on the first answer; later answers only refresh
    /// them.
    /// </summary>
    private bool m_Init = false;

    public UIRankEndLessListView()
    {

    }

    public void Init()
    {
        if(Global.gPlayerData.RankDataDic.ContainsKey(RankType.EndLess) && Global.gPlayerData.RankDataDic.ContainsKey(RankType.EndLess))
        {
            List<RankScoreData> list = Global.gPlayerData.RankDataDic[RankType.EndLess].result.ranks;
            // An empty rank list creates no rows.
            if (list.Count > 0)
            {
                UiList.InitListData<RankEndLessItem>(list.Count);
            }
        }
    }

    public VerticalScrollMove UiList
    {
        get
        {
            // Found on first access and then cached.
            if(_UiList == null)
            {
                _UiList = transform.Find("ScrollView").GetComponent<VerticalScrollMove>();
            }
            return _UiList;
        }
    }
    /// <summary>
    /// 刷新
    /// </summary>
    private void refresh()
    {
        if(UiList != null)
        {
            UiList.Refresh();
        }
    }

    /// <summary>
    /// Must be set before the object is enabled, since OnEnable writes to it in both branches.
    /// </summary>
    public Text m_ContentNetWorkText;

    private void OnEnable()
    {
        if (GameDefine.isNetAvail == false)
        {
            ExtendTool.SetText(m_ContentNetWorkText, "NotNetwork");
            UiList.gameObject.SetActive(false);
        }
        else
        {
            m_ContentNetWorkText.text = string.Empty;
            UiList.gameObject.SetActive(true);
            // The mask page stays up until RequestCallBack closes it.
            PageMgr.ShowPage<UIMask>();
            RankMgr.GetInstance().GetRankDataByType(RankType.EndLess, RequestCallBack);
        }
    }

    private void RequestCallBack()
    {
        PageMgr.ClosePage<UIMask>();
        if(m_Init == false)
        {
            Init();
            m_Init = true;
        }
        if(UIRank.Inst != null)
        {
            UIRank.Inst.RefreshRankData(RankType.EndLess);
        }
        RefreshListPosition();
        refresh();
    }

    /// <summary>
    /// 刷新列表显示位置，如果自己的排名靠近中间则显示
    /// </summary>
    private void RefreshListPosition()
    {
        if (Global.gPlayerData.RankDataDic.ContainsKey(RankType.EndLess) == false)
        {
            return;
        }
        RankServerData serverData = Global.gPlayerData.RankDataDic[RankType.EndLess];
        List<RankScoreData> list = serverData.result.ranks;
        int mySort = serverData.result.mySort;
        int listCount = list.Count;
        int pos = 0;
        bool isFind = false;
        for (int i = 0; i < listCount; i++)
        {
            RankScoreData data = list[i];
            // Compares the player's server rank with each entry's sort value to find the player's
            // row index.
            if(mySort == data.sort)
            {
                pos = i;
                isFind = true;
                break;
            }
        }
        if(isFind)
        {
            // Example: index 20 scrolls to row 13. Indexes 0 to 8 scroll to the top. If no entry
            // matches, the position is left as it was.
            if (pos > 8)
            {
                int listPos = pos - 7;
                UiList.setPosition(listPos, true);
            }
            else
            {
                UiList.setPosition(0, true);
            }
        }
    }
}
