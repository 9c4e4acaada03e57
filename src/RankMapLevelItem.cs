/*
 * Fills one row of the map-level leaderboard, the same way the endless row works but with a
 * localized "Level" score text. Init(GameObject) caches the child components. updateItem takes a
 * zero-based slot, reads that slot from the MapLevel rank list in player data, and hides the row
 * if the slot is out of range. Otherwise it shows a medal for ranks 1–3, the highlighted
 * background for ranks 1–10, the 1-based rank and the name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 快速升级通天塔排行榜
/// </summary>
public class RankMapLevelItem : ItemCell
{
    #region 组件
    //名次
    Text rankTxt;

    //名字
    Text nameTxt;

    //数字
    Text numTxt;

    //名次背景
    Image rankIcon;

    //头像
    Image Icon;

    //Item背景
    Image bg;

    #endregion
    /// <summary>
    /// This parameterless overload is empty; all the setup happens in Init(GameObject).
    /// </summary>
    void Init()
    {
        
    }



    public override void Init(GameObject go)
    {
        base.Init(go);
        rankTxt = transform.Find("rankTxt").GetComponent<Text>();
        nameTxt = transform.Find("nameTxt").GetComponent<Text>();
        numTxt = transform.Find("numTxt").GetComponent<Text>();

        rankIcon = transform.Find("rankIcon").GetComponent<Image>();
        Icon = transform.Find("Icon").GetComponent<Image>();

        Icon.gameObject.SetActive(false);

        bg = transform.GetComponent<Image>();

    }

    /// <summary>
    /// 此方法中index基于0
    /// </summary>
    /// <param name="index"></param>
    public override void updateItem(int index)
    {
        base.updateItem(index);
        // The row is activated first, so that a row hidden earlier for an out-of-range slot shows
        // again when its slot becomes valid.
        gameObject.SetActive(true); List<RankScoreData> rMapLevelDataList = Global.gPlayerData.RankDataDic[RankType.MapLevel].result.ranks;
        if (index > rMapLevelDataList.Count - 1)
        {
            gameObject.SetActive(false);
            return;
        }

        var rData = rMapLevelDataList[index];
        // The score goes through the "Level" localization key rather than being written as plain
        // text.
        ExtendTool.SetText(numTxt, "Level", rData.score);
        int rank = rData.sort + 1;//index 从0开始，总榜从1开始，所以要+1
        // Example: an entry with sort 2 gives rank 3, which loads the "rank3" medal sprite; sort 3
        // gives rank 4, which hides the medal.
        if (rank <= 3)
        {
            rankIcon.gameObject.SetActive(true);
            rankIcon.sprite = ResourceMgr.LoadSprite("UIAtlas/Rank/rank" + rank);
        }
        else
        {
            rankIcon.gameObject.SetActive(false);
        }

        // Both branches set the background, so a reused row never keeps the top-10 sprite.
        if(rank <= 10)
        {
            bg.sprite = ResourceMgr.LoadSprite("UIAtlas/Rank/rankbg");
        }
        else
        {
            bg.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/tyt");

        }
        rankTxt.text = rank.ToString();
        nameTxt.text = rData.name;
    }

}
