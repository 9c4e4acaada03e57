/*
 * Fills one leaderboard row from a score and its user profile: rank, name, value, a medal for the
 * top three, the avatar and a highlight for the local player. The row's child objects are looked
 * up by name each time init runs.
 */
using DG.Tweening;
using Game;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
    Text rankTxt;
    Text nameTxt;
    Text numTxt;
    Image rankIcon;
    Image Icon;
    GameObject selfBg;
    RankListView parent;
    private void FindComponents()
    {
        rankTxt = transform.Find("rankTxt").GetComponent<Text>();
        nameTxt = transform.Find("nameTxt").GetComponent<Text>();
        numTxt = transform.Find("numTxt").GetComponent<Text>();
        rankIcon = transform.Find("rankIcon").GetComponent<Image>();
        Icon = transform.Find("Icon").GetComponent<Image>();
        selfBg = transform.Find("selfBg").gameObject;
        parent = transform.GetComponentInParent<RankListView>();
    }
    public void init(IUserProfile user, IScore data)
    {
        FindComponents();
        gameObject.SetActive(true);
        rankTxt.text = data.rank.ToString();
        if(user!= null)
            nameTxt.text = user.userName;
        // Exact type check, so only the coin list formats the raw value; other lists show the
        // score's formatted value.
        if (parent.GetType() == typeof(UICoinRankListView))
            numTxt.FormatCoin( data.value);
        else
            numTxt.text = data.formattedValue;
       
        // Ranks up to 3 load a medal by number; rank 2 loads "UIAtlas/Rank/rank2".
        if (data.rank<=3)
        {
            rankIcon.gameObject.SetActive(true);
            rankIcon.sprite = ResourceMgr.LoadSprite("UIAtlas/Rank/rank" + data.rank);
        }
        else
        {
            rankIcon.gameObject.SetActive(false);
        }
        if (user != null && user.image != null)
        {
            // The sprite covers the whole avatar texture, uses the image's pivot and maps 1 pixel
            // per unit.
            Sprite sprite = Sprite.Create(user.image, new Rect(0, 0, user.image.width, user.image.height), Icon.rectTransform.pivot, 1f);
            Icon.sprite = sprite;
        }
        selfBg.SetActive(data.userID == Social.localUser.id);
    }
}
