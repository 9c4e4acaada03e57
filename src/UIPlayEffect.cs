/*
 * Fixed page that plays one of two effects, picked at random on each Refresh. It then closes
 * itself after two seconds through a timer keyed "HideEffectKey".
 */
using Common;
using Game.SceneStates;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayEffect : UIPage
{
    private GameObject effectObj;
    public UIPlayEffect() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIPlayEffect";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
    }

    /// <summary>
    /// 隐藏特效
    /// </summary>
    void HideEffect()
    {
        effectObj.SetActive(false);
        PageMgr.ClosePage<UIPlayEffect>();
    }

    /// <summary>
    /// 刷新UI
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        float random = Random.Range(0.0f, 1.0f);
        // Rounding a value between 0 and 1 gives 0 or 1. For example, 0.3 gives 0 and the first
        // effect, while 0.8 gives 1 and the second.
        int index = Mathf.RoundToInt(random);
        // Any effect left from an earlier Refresh is destroyed first, so only one lives under the
        // page.
        if (effectObj != null)
        {
            Object.Destroy(effectObj);
            effectObj = null;
        }

        if (index == 0)
        {
            effectObj = ResourceMgr.LoadEffect("TX_ZhongDian_1");
        }
        else
        {
            effectObj = ResourceMgr.LoadEffect("TX_ZhongDian_2");
        }
        effectObj.transform.SetParent(this.transform);
        effectObj.transform.localPosition = Vector3.zero;
        effectObj.transform.localRotation = Quaternion.identity;
        effectObj.transform.localScale = Vector3.one;
        effectObj.SetActive(true);
        // HideEffect deactivates the effect and closes the page. Hide destroys this timer, so
        // closing the page earlier cancels it.
        TimerMgr.Instance.AddTimer("HideEffectKey", 2.0f, HideEffect);
    }

    public override void Active()
    {
        base.Active();
        FogMgr.GetInstance().CloseFog();
    }

    public override void Hide()
    {
        base.Hide();
        TimerMgr.Instance.Destroy("HideEffectKey");
    }
}
