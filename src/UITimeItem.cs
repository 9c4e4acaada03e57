/*
 * Fixed page loaded from UIPrefab/UITimeItem with a fading background. Awake sets its title from
 * Time_Warp and wires the close button, which closes the page through PageMgr.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

public class UITimeItem : UIPage
{
    private Button m_CloseBtn;
    public UITimeItem() : base(UIType.Fixed, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UITimeItem";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registerCompents();
    }

    private void registerCompents()
    {
        // The string that the click passes to OnCloseClick is ignored.
        m_CloseBtn = RegistBtnAndClick("Content/CloseBtn", OnCloseClick);

        this.RegistCompent<Text>("Content/TitleLabel").SetText("Time_Warp");
    }

    private void OnCloseClick(string obj)
    {
        PageMgr.ClosePage<UITimeItem>();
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
