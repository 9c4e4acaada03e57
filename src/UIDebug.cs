/*
 * Debug entry page shown as a mask. Clicking its "btnSpeed (1)" child opens the UIDebugContent
 * panel, and its Refresh, Active and Hide only defer to UIPage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDebug : UIPage
{

    public UIDebug() : base(UIType.Mask, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIDebug";
    }

    void onClick(string obj)
    {
        PageMgr.ShowPage<UIDebugContent>();
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        RegistBtnAndClick("btnSpeed (1)", onClick);
    }

    public override void Refresh()
    {
        base.Refresh();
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
