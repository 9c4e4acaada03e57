/*
 * Shows the player's money and diamond totals and animates their changes. OnEnable fills both
 * texts from Global.gPlayerData and listens for icon-effect events. Active and Hide separately add
 * and remove the listeners that drive the counting animations, so those run only between Active
 * and Hide. Money counts up over 0.2 s with a text punch, while diamond counts start after a 0.83
 * s delay. Each tween handle is stored so that a newer change kills the running one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UICurrency : MonoBehaviour
{
    public Text MoneyText;
    public Text DiamondText;
    public RectTransform MoneyTrans;
    public RectTransform DiamondTrans;
    public RectTransform DiamondIconTrans;
    public RectTransform MoneyIconTrans;
    public GameObject MoneyEffectObj;

    /// <summary>
    /// Set in Awake; the most recently awakened instance wins.
    /// </summary>
    public static UICurrency Instance;
    Vector3 moneyTextValue = new Vector3(0.2f, 0.2f, 0.2f);
    Tweener punchScale;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
    }

    private void OnEnable()
    {
        Refresh();
        MoneyEffectObj.SetActive(false);
        // Removed again in OnDisable, so the subscription lasts only while this object is enabled.
        EventManager.Add<MoneyType>("MoneyEffectPlayUpdate", MoneyEffectPlayUpdate);
    }
    void MoneyEffectPlayUpdate(MoneyType type)
    {
        if (type == MoneyType.Diamond)
            PlayDiamondIconScaleAnimation();
        else
            PlayMoneyIconScaleAnimation();
    }
    private void OnDisable()
    {
        EventManager.Remove<MoneyType>("MoneyEffectPlayUpdate", MoneyEffectPlayUpdate);
        MoneyEffectMgr.GetInstance().CloseMoneyEffect();
    }
    void Update()
    {
    }


    public void Refresh()
    {
        ExtendTool.FormatCoin(MoneyText, Global.gPlayerData.nOwnMoney);
        ExtendTool.FormatCoin(DiamondText,Global.gPlayerData.iOwnDiamond);
    }
    Tweener tweenChange;
    Tweener tweenChangeDiamond;

    public void Active()
    {
        registerEvent();
    }
    public void Hide()
    {
        unRegisterEvent();
    }

    private void registerEvent()
    {
        EventManager.Add<decimal, decimal>("RefreshOwnMoneyText", UpdateMoneyText);

        EventManager.Add<int, int>("RefreshDiamondText", UpdateDiamondText);
    }
    private void unRegisterEvent()
    {
        EventManager.Remove<decimal, decimal>("RefreshOwnMoneyText", UpdateMoneyText);
        EventManager.Remove<int, int>("RefreshDiamondText", UpdateDiamondText);
    }

    /// <summary>
    /// Counts from old to old + change by tweening a factor from 0 to 1. For example, old 1000 and
    /// change 500 at factor 0.4 show 1200. The last computed value is shown again on completion.
    /// </summary>
    void UpdateMoneyText(decimal oldMoneyData, decimal changeMoneyData)
    {
        var number = 0f;
        var endValue = 1f;
        var duration = 0.2f;
        decimal curMoneyData = 0;

        if (tweenChange != null) tweenChange.Kill();
        tweenChange = DOTween.To(() => { return number; }, x => number = x, endValue, duration);
        tweenChange.OnUpdate(
            () =>
            {
                curMoneyData = oldMoneyData + changeMoneyData * (decimal)number;
                ExtendTool.FormatCoin(MoneyText,curMoneyData);
            }
        );
        tweenChange.OnComplete(
            () =>
            {
                ExtendTool.FormatCoin(MoneyText, curMoneyData);
            }
        );

        // A killed punch can leave the scale mid-offset, so the scale is reset to one before the
        // new punch starts.
        if (punchScale != null)
        {
            punchScale.Kill();
            MoneyText.transform.localScale = Vector3.one;
        }
        punchScale = MoneyText.transform.DOPunchScale(moneyTextValue, duration).OnComplete(()=>{MoneyText.transform.localScale = Vector3.one;});
    }

    void UpdateDaiBiText()
    {
    }
    void UpdateDiamondText(int oldDiamond, int changeDiamond)
    {
        // The coroutine runs on LoadingMgr.Inst, so its lifetime follows that object rather than
        // this component.
        LoadingMgr.Inst.StartCoroutine(StartChangeDiamond(oldDiamond, changeDiamond));
    }

    IEnumerator StartChangeDiamond(int oldDiamond, int changeDiamond)
    {
        yield return new WaitForSeconds(0.83f);
        var number = 0f;
        var duration = 0.3f;
        int curDiamond = 0;

        if (tweenChangeDiamond != null) tweenChangeDiamond.Kill();
        // Here the tweened value is the diamond delta itself, truncated by the int cast. For
        // example, old 50 and change 20 at value 7.6 show 57.
        tweenChangeDiamond = DOTween.To(() => { return number; }, x1 => number = x1, changeDiamond, duration);
        tweenChangeDiamond.OnUpdate(
            () =>
            {
                curDiamond = oldDiamond + (int)number;
                ExtendTool.FormatCoin(DiamondText,curDiamond);
            }
        );
    }

    //钻石获取与支出时Icon发生的Punch动画
    Tweener diamondScale;
    public void PlayDiamondIconScaleAnimation()
    {
        // Same kill-and-reset pattern as the money text punch, so rapid events restart the punch
        // from normal scale.
        if (diamondScale != null)
        {
            diamondScale.Kill();
            DiamondIconTrans.transform.localScale = Vector3.one;
        }
        diamondScale = DiamondIconTrans.transform.DOPunchScale(diamondTextValue, 0.2f).OnComplete(() => { DiamondIconTrans.transform.localScale = Vector3.one; });
    }

    //金币获取与支出时Icon发生的Punch动画
    Tweener moneyScale;
    public void PlayMoneyIconScaleAnimation()
    {
        if (moneyScale != null)
        {
            moneyScale.Kill();
            MoneyIconTrans.transform.localScale = Vector3.one;
        }
        moneyScale = MoneyIconTrans.transform.DOPunchScale(diamondTextValue, 0.2f).OnComplete(() => { MoneyIconTrans.transform.localScale = Vector3.one; });
    }
    /// <summary>
    /// Only activates the effect object; OnEnable hides it and OnDisable closes it through
    /// MoneyEffectMgr.
    /// </summary>
    public void PlayMoneyEffect()
    {
        MoneyEffectObj.SetActive(true);
    }
    Vector3 diamondTextValue = new Vector3(0.2f, 0.2f, 0.2f);
}
