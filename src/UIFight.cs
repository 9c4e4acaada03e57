/*
 * Fixed in-game page that, while shown, routes touch press and release through TouchTool to
 * CarMgr's OnDown and OnUp, and clears those handlers when it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFight : UIPage
{
    private Image bgImg;
    public UIFight() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIFight";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);

        bgImg = RegistCompent<Image>("bg");
    }
    
    void OnUp(GameObject go)
    {
        CarMgr.GetInstance().OnUp();
    }

    void OnDown(GameObject go)
    {
        CarMgr.GetInstance().OnDown();
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public override void Active()
    {        
        base.Active();
        TouchTool.GetInstance().SetDelegete(null, CarMgr.GetInstance().OnDown, CarMgr.GetInstance().OnUp);
    }

    public override void Hide()
    {
        base.Hide();       
        // All three handlers are cleared, so touches do nothing once the page is hidden.
        TouchTool.GetInstance().SetDelegete(null, null, null);
    }
}
