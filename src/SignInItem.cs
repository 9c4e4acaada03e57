/*
 * Shows one day cell of the sign-in panel. Awake finds the child texts and markers, Init fills in
 * the day number and reward from a table row, and Refresh toggles the markers against the player's
 * count of signed days. Init must run after Awake, because it writes to the texts that Awake
 * looked up.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;
using DG.Tweening;

/// 所有签到Item 上面都挂着这个脚本 
public class SignInItem : MonoBehaviour
{
    private Text dayTxt;
    private Text numTxt;

    private GameObject signedInFlag;
    private GameObject curDay;
    private int day;

    void Awake()
    {
        dayTxt = transform.Find("dayTxt").GetComponent<Text>();
        numTxt = transform.Find("num").GetComponent<Text>();
        signedInFlag = transform.Find("signedInFlag").gameObject;
        transform.Find("signedInFlag/txt").GetComponent<Text>().SetText("signIned");
        curDay = transform.Find("curDayImg").gameObject;
    }

    public void Refresh(bool canSignIn)
    {
        signedInFlag.SetActive(day <= Global.gPlayerData.signInDays);
        // With signInDays at 3, days 1 to 3 show the signed flag, and day 4 gets the highlight
        // only while canSignIn is true.
        curDay.SetActive(canSignIn && day == Global.gPlayerData.signInDays + 1);
    }

    public void Init(daysloginDesc daysloginDesc)
    {
        day = daysloginDesc.day;
        dayTxt.SetText("dayIndex",day.ToString());
        numTxt.text = string.Format("x{0}", daysloginDesc.reward);
    }
}
