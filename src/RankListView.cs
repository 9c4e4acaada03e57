/*
 * Builds leaderboard rows: Awake shows a mask, hides the template row and asks a subclass for
 * scores through getData. Its callback loads the profiles of the score owners and clones the
 * template once per score and profile pair, then closes the mask.
 */
using Game;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// 排行榜页面
/// </summary>
public class RankListView : MonoBehaviour
{
    public GameObject itemPrefab;
    public IUserProfile[] users;
    public IScore[] datas;
    protected virtual void getData(Action cb)
    {

    }
    void Awake()
    {
        PageMgr.ShowPage<UIMask>();
        // The template stays hidden; RankItem.init switches each clone on.
        itemPrefab.SetActive(false);
        
        getData(delegate
        {
            string[] ids = new string[datas.Length];
            for (int i = 0; i < datas.Length; i++)
            {
                ids[i] = datas[i].userID;
            }
            Social.LoadUsers(ids, agrs =>
            {
                if (agrs != null)
                {
                users = agrs;
                // Only as many rows as both arrays cover.
                int count = Math.Min(datas.Length, users.Length);
                for (int i = 0; i < count; i++)
                {
                    GameObject go = GameObject.Instantiate(itemPrefab, itemPrefab.transform.parent);
                    RankItem item = go.AddComponent<RankItem>();
                    item.init(users[i], datas[i]);
                    }
                }
                // The mask closes even when profile loading returns null.
                PageMgr.ClosePage<UIMask>();
            });
        
        });
    }
}
