/*
 * Holds one prize slot: the constructor caches the root's own Text and the Image on its "Image"
 * child, and Refresh fills both from a prize.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

public class SpinItem
{
    private Text m_NameText;
    private Image m_Icon;

    public SpinItem(GameObject root)
    {
        m_NameText = root.transform.GetComponent<Text>();
        m_Icon = root.transform.Find("Image").GetComponent<Image>();
    }

    public void Refresh(PrizeDesc data)
    {
        m_NameText.SetText(data.text);
        m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/" + data.icon);
    }
}
