/*
 * Short toast-style hint. Refresh expects the page data as "sprite,textKey". It loads the sprite
 * from UIAtlas/Common and localizes the second part. Active plays the UI_ShouYi animation and
 * closes the page after 3 seconds through a timer named "DelayHide".
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenHint : UIPage
{
    Text m_DescText;
	Image m_Icon;
    Animator m_Animator;

    public UIScreenHint() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIScreenHint";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        m_DescText = RegistCompent<Text>("Text");
		m_Icon = RegistCompent<Image>("UI");
        m_Animator = go.GetComponent<Animator>();
    }

    public override void Refresh()
    {
        base.Refresh();
        string data = (string)m_data;
        // Data without a comma yields a single element, and reading argv[1] then throws.
        string[] argv = Util.Str2StringArray(data, ',');
		m_Icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Common/" + argv[0]);
		ExtendTool.SetText(m_DescText, argv[1]);
    }

    public override void Active()
    {
        base.Active();
        // The page closes itself 3 seconds after each activation.
        TimerMgr.Instance.AddTimer("DelayHide", 3, () =>
        {
            PageMgr.ClosePage<UIScreenHint>();
        });

        m_Animator.Play("UI_ShouYi");
    }

    public override void Hide()
    {
        base.Hide();
    }
}
