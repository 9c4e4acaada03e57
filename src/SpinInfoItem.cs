/*
 * Fills one row with a prize's text and its weight followed by a percent sign (weight 15 shows
 * "15%"), then activates the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinInfoItem:MonoBehaviour
{
    private Text txt1,txt2;

    public void Init(PrizeDesc data)
    {
        txt1 = transform.Find("txt1").GetComponent<Text>();
        txt2 = transform.Find("txt2").GetComponent<Text>();
        txt1.SetText(data.text);
        txt2.text = string.Format("{0}%", data.weight);
        this.gameObject.SetActive(true);
    }
}
