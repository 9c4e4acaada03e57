/*
 * Fills one row of the endless-mode leaderboard. Init caches the row's child texts and images
 * once. After that, updateItem is called with a zero-based slot index and reads that slot from the
 * EndLess rank list held in player data. Slots past the end of the list are hidden. Other slots
 * show the score, the name and a 1-based rank, plus a medal sprite for ranks 1–3 and a highlighted
 * background for ranks 1–10.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class RankEndLessItem : ItemCell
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


    public override void Init(GameObject go)
    {
        base.Init(go);
        rankTxt = transform.Find("rankTxt").GetComponent<Text>();
        nameTxt = transform.Find("nameTxt").GetComponent<Text>();
        numTxt = transform.Find("numTxt").GetComponent<Text>();

        rankIcon = transform.Find("rankIcon").GetComponent<Image>();
        Icon = transform.Find("Icon").GetComponent<Image>();

        // The avatar image is switched off once here, and nothing in this class turns it back on.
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
        gameObject.SetActive(true);

        List<RankScoreData> rList = Global.gPlayerData.RankDataDic[RankType.EndLess].result.ranks;
        // Any slot at or beyond Count is hidden; for example, index 5 with 5 entries is hidden,
        // and so is every index when the list is empty.
        if (index > rList.Count - 1)
        {
            gameObject.SetActive(false);
            return;
        }

        var rData = rList[index];
        ExtendTool.FormatDistance(numTxt, rData.score, 2);
        // The rank comes from the entry's own sort field, not from the slot index; for example,
        // sort 0 gives rank 1 and loads the sprite "UIAtlas/Rank/rank1".
        int rank = rData.sort + 1;//index 从0开始，总榜从1开始，所以要+1
        if(rank <= 3)
        {
            rankIcon.gameObject.SetActive(true);
            rankIcon.sprite = ResourceMgr.LoadSprite("UIAtlas/Rank/rank" + rank);
        }
        else
        {
            rankIcon.gameObject.SetActive(false);
        }


        rankTxt.text = rank.ToString();
        nameTxt.text = rData.name;
        // Both branches assign a sprite, so a row never keeps the background from an index it
        // showed earlier.
        if(rank <= 10)
        {
            bg.sprite = ResourceMgr.LoadSprite("UIAtlas/Rank/rankbg");
        }
        else
        {
            bg.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/tyt");
        }
    }



}
