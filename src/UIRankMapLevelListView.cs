/*
 * Drives the map-level leaderboard tab. When the tab is enabled without network, it shows a
 * "NotNetwork" message and hides the list. With network, it shows a mask page and asks RankMgr for
 * MapLevel rank data. The callback closes the mask and, the first time only, sizes the scroll list
 * with one RankMapLevelItem per entry. It then asks UIRank to refresh its header data, scrolls so
 * the player's own entry is in view, and refreshes the visible rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIRankMapLevelListView : MonoBehaviour
{
    public Text m_ContentNetWorkText;

    VerticalScrollMove _UiList = null;
    /// <summary>
    /// The scroll component is looked up lazily on first access, because OnEnable may run before
    /// anything else has touched it.
    /// </summary>
    public VerticalScrollMove UiList
    {
        get
        {
            if(_UiList == null)
            {
                _UiList = transform.Find("ScrollView").GetComponent<VerticalScrollMove>();
            }
            return _UiList;
        }

    }

    /// <summary>
    /// 是否初始化
    /// </summary>
    bool m_Init = false;

    /// <summary>
    /// The list is only sized when MapLevel data exists and has entries; the row count is fixed at
    /// the count seen on that first call.
    /// </summary>
    public void Init()
    {
        if(Global.gPlayerData.RankDataDic.ContainsKey(RankType.MapLevel) == true)
        {
            List<RankScoreData> rMapLevelDataList = Global.gPlayerData.RankDataDic[RankType.MapLevel].result.ranks;
            if(rMapLevelDataList.Count > 0)
            {
                UiList.InitListData<RankMapLevelItem>(rMapLevelDataList.Count);
            }
        }
    }

    void refresh()
    {
        if(UiList !=null)
        {
            UiList.Refresh();
        }
    }

    void OnEnable()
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

            PageMgr.ShowPage<UIMask>();

            // RequestCallBack is the only place that closes the mask shown just above.
            RankMgr.GetInstance().GetRankDataByType(RankType.MapLevel, RequestCallBack);
        }

    }

    private void RequestCallBack()
    {
        PageMgr.ClosePage<UIMask>();

        // m_Init makes the row count get set only once; later responses only reposition and
        // refresh the existing rows.
        if(m_Init == false)
        {
            Init();
            m_Init = true; 
        }

        if(UIRank.Inst != null)
        {
            UIRank.Inst.RefreshRankData(RankType.MapLevel);
        }

        RefreshListPosition();

        refresh();
    }

    /// <summary>
    /// Finds the player's entry by matching the result's mySort against each entry's sort. If no
    /// entry matches, the scroll position is left unchanged.
    /// </summary>
    void RefreshListPosition()
    {
        if (false == Global.gPlayerData.RankDataDic.ContainsKey(RankType.MapLevel))
        {
            return;
        }
        RankServerData rankData = Global.gPlayerData.RankDataDic[RankType.MapLevel];
        List<RankScoreData> rRankScoreDataList = rankData.result.ranks;
        int nLocalSort = rankData.result.mySort;
        int nCount = rRankScoreDataList.Count;
        int nIndex = 0;
        bool bSetIndex = false;
        for (int nIndexTemp = 0; nIndexTemp < nCount; nIndexTemp++)
        {
            RankScoreData rRankScoreDataTemp = rRankScoreDataList[nIndexTemp];
            if (nLocalSort == rRankScoreDataTemp.sort)
            {
                nIndex = nIndexTemp;
                bSetIndex = true;
                break;
            }
        }
        if (bSetIndex)
        {
            // Entries at index 8 or lower start the list from the top. Deeper entries start the
            // view 7 rows above them; for example, index 20 starts the view at row 13.
            if (nIndex > 8)
            {
                int nBegIndex = nIndex - 7;
                UiList.setPosition(nBegIndex, true);
            }
            else
            {
                UiList.setPosition(0, true);
            }
        }
    }
}
