/*
 * Supplies level leaderboard scores from GameCenterManager, then runs the base class callback that
 * builds the rows.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class UILevelRankListView : RankListView {
    protected override void getData(Action cb)
    {
        GameCenterManager.GetInstance().RequestLevelRankData(x =>
         {
             datas = x;
             cb();
         });
    }
}
