/*
 * Supplies coin leaderboard scores from GameCenterManager, then runs the base class callback that
 * builds the rows.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class UICoinRankListView : RankListView {
    protected override void getData(Action cb)
    {
        GameCenterManager.GetInstance().RequestCoinRankData(x =>
        {
            datas = x;
            cb();
        });
    }
}
