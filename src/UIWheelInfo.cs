/*
 * Fixed page that shows every prize from the prize table with its weight. Awake clones the item1
 * template once per prize under the template's parent and lets a SpinInfoItem fill each clone. The
 * rows are therefore built once per page instance, and Active does not rebuild them.
 */
using Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWheelInfo : UIPage
{
    private GameObject itemPrefab;

    public UIWheelInfo() : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIWheelInfo";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registCompents();
        InitData();

    }

    void registCompents()
    {
        RegistBtnAndClick("Content/CloseBtn", OnCloseClick);
        itemPrefab = transform.Find("Content/items/item1").gameObject;
        this.RegistCompent<Text>("Content/TitleLabel").SetText("Lotteryprobability");
    }

    void InitData()
    {
        List<PrizeDesc> prizeDescList = TableMgr.GetInstance().GetPrizeDescList();
        for (int i = 0; i < prizeDescList.Count; i++)
        {
            // SpinInfoItem.Init activates each clone, so the template itself can stay inactive in
            // the prefab.
            var go= GameObject.Instantiate(itemPrefab,itemPrefab.transform.parent);
            var comp = go.AddComponent<SpinInfoItem>();
            comp.Init(prizeDescList[i]);
        }
    }

    private void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UIWheelInfo>();
    }

    public override void Active()
    {
        base.Active();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
