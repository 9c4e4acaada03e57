/*
 * Popup that exchanges money for DaiBi at 10000 money per unit. CurDaiBi holds the chosen amount.
 * It is kept at 1 or more, and capped at GetMaxDaiBi whenever at least one unit is affordable. The
 * input field, the min and max buttons and the hold-to-repeat plus and minus buttons all change
 * the amount and then call ChangeValue. ChangeValue redraws the amount and cost, and enables the
 * exchange button only if the cost passes JudgeMoneyIsFull. Hide stops any repeat timers still
 * running.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

public class UIExchange : UIPage
{
    private Button m_CloseBtn;
    private Button m_MinusBtn;
    private Button m_AddBtn;

    private Button m_MinBtn;
    private Button m_MaxBtn;

    private InputField m_ValueText;
    private Text m_ConsumeText;

    private Button m_ExchangeBtn;

    /// <summary>
    /// Money cost of one DaiBi; it is used both for the cost and for the maximum.
    /// </summary>
    private const int moneyScale = 10000;
    private decimal CurDaiBi;

    public UIExchange() : base(UIType.PopUp, UIMode.DoTween, UICollider.None)
    {
        uiPath = "UIPrefab/UIExchange";
        alphaBackground = UIAlphaBackground.DoAlpha;
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        registCompents();
        registEvent();
    }

    private void registEvent()
    {
        m_ValueText.onEndEdit.AddListener(onEndEdit);
    }

    private void onEndEdit(string str)
    {
        //只允许正整数
        var chars = str.ToCharArray();
        var tempStr = string.Empty;

        // Keeps ASCII digits only, so "-1a2.5" becomes "125". This also drops any sign or decimal
        // point.
        for (var i = 0; i < chars.Length; i++)
        {
            if (chars[i] >= '0' && chars[i] <= '9')
            {
                tempStr += chars[i];
            }
        }

        str = tempStr;

        CurDaiBi = Util.Str2Decimal(str);

        //不允许为0
        if (CurDaiBi <= 0)
        {
            // A parsed value of 0 or below becomes 1.
            CurDaiBi = 1;
        }
        //最大值
        if (CurDaiBi >= GetMaxDaiBi() && GetMaxDaiBi() >= 1)
        {
            // The value is clamped only when at least one unit is affordable. For example, 35000
            // money gives a maximum of 3, so typing 8 yields 3. With a maximum of 0 the typed
            // value stays, and ChangeValue disables the exchange button.
            CurDaiBi = GetMaxDaiBi();
        }

        ChangeValue();
    }

    private void registCompents()
    {
        m_CloseBtn = RegistBtnAndClick("Content/CloseBtn", OnBtnClose);
        var minusBtn = RegistCompent<Transform>("Content/centerNode/minusBtn").gameObject;
        EventTriggerListener.Get(minusBtn).onDown += OnMinusDown;
        EventTriggerListener.Get(minusBtn).onUp += OnMinusUp;
        var addBtn = RegistCompent<Transform>("Content/centerNode/addBtn").gameObject;
        EventTriggerListener.Get(addBtn).onDown += OnAddDown;
        EventTriggerListener.Get(addBtn).onUp += OnAddUp;
        m_MinBtn = RegistBtnAndClick("Content/centerNode/minBtn", OnBtnMin);
        m_MaxBtn = RegistBtnAndClick("Content/centerNode/maxBtn", OnBtnMax);
        m_ExchangeBtn = RegistBtnAndClick("Content/centerNode/exchangeBtn", OnBtnExchange);
        m_ValueText = RegistCompent<InputField>("Content/centerNode/ValueText");
        m_ConsumeText = RegistCompent<Text>("Content/centerNode/consumeImage/consumeText");
        RegistCompent<Text>("Content/titleText").SetText("CoinExchange");
        RegistCompent<Text>("Content/centerNode/exchangeBtn/Text").SetText("Exchange");
        RegistCompent<Text>("Content/centerNode/minBtn/Text").SetText("min");
        RegistCompent<Text>("Content/centerNode/maxBtn/Text").SetText("max");
    }

    private void OnAddUp(GameObject go)
    {
        TimerMgr.Instance.Destroy("ExchangeAddKey");
    }

    private void OnAddDown(GameObject go)
    {
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false);
        if (CurDaiBi < GetMaxDaiBi())
        {
            RefreshAdd();
            // One step happens immediately, then another every 0.1 s under "ExchangeAddKey" until
            // release or until the maximum stops the timer.
            TimerMgr.Instance.AddTimerRepeat("ExchangeAddKey", 0.1f, RefreshAdd);
        }
    }

    private void OnMinusUp(GameObject go)
    {
        TimerMgr.Instance.Destroy("ExchangeMinusKey");
    }

    private void RefreshAdd()
    {
        CurDaiBi++;
        if (CurDaiBi >= GetMaxDaiBi())
        {
            // Reaching the maximum clamps the value and stops the repeat itself, even if the
            // button is still held.
            CurDaiBi = GetMaxDaiBi();

            TimerMgr.Instance.Destroy("ExchangeAddKey");
        }

        ChangeValue();
    }

    private void OnMinusDown(GameObject go)
    {
        SoundMgr.GetInstance().Play2DSound(AudioType.umenucl01, false);
        // Holding starts only above 1; RefreshMinus then stops its own timer once it reaches 1.
        if (CurDaiBi > 1)
        {
            RefreshMinus();
            TimerMgr.Instance.AddTimerRepeat("ExchangeMinusKey", 0.1f, RefreshMinus);
        }
    }

    private void RefreshMinus()
    {
        CurDaiBi--;
        if (CurDaiBi <= 1)
        {
            CurDaiBi = 1;
            TimerMgr.Instance.Destroy("ExchangeMinusKey");
        }

        ChangeValue();
    }

    private void OnBtnExchange(string obj)
    {
        // Affordability is checked again at click time using the same cost that ChangeValue uses.
        if (CurDaiBi > 0 && Global.gPlayerData.JudgeMoneyIsFull(CurDaiBi * moneyScale))
        {
            Global.gPlayerData.ChangeDaiBi(CurDaiBi);
            Global.gPlayerData.ConsumeMoney(CurDaiBi * moneyScale);
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.exchange_num);
        }
        else
        {
            
        }
    }

    private void OnBtnMax(string obj)
    {
        CurDaiBi = GetMaxDaiBi();
        //最大值为0则值为1
        if (CurDaiBi <= 1)
        {
            CurDaiBi = 1;
        }

        ChangeValue();
    }

    private void OnBtnMin(string obj)
    {
        CurDaiBi = 1;
        ChangeValue();
    }

    private void OnBtnAdd(string obj)
    {
        CurDaiBi++;
        if (CurDaiBi >= GetMaxDaiBi())
        {
            if (GetMaxDaiBi() <= 1)
            {
                CurDaiBi = 1;
            }
            else
            {
                CurDaiBi = GetMaxDaiBi();
            }
        }

        ChangeValue();
    }

    private void OnBtnMinus(string obj)
    {
        CurDaiBi--;
        //小于1，则=1
        if (CurDaiBi <= 0)
        {
            CurDaiBi = 1;
        }

        ChangeValue();
    }

    private void ChangeValue()
    {
        //变换数值
        m_ValueText.FormatCoin(CurDaiBi, 0);
        //变换消耗的数值
        var consume = CurDaiBi * moneyScale;
        m_ExchangeBtn.interactable = Global.gPlayerData.JudgeMoneyIsFull(consume);
        m_ConsumeText.FormatCoin(consume);
    }

    private decimal GetMaxDaiBi()
    {
        // Floors the division, so 35000 money gives 3.5, which becomes 3.
        return decimal.Floor(Global.gPlayerData.nOwnMoney / moneyScale);
    }

    private void OnBtnClose(string obj)
    {
        PageMgr.ClosePage<UIExchange>();
    }

    public override void Refresh()
    {
        base.Refresh();
        // Every open starts from 1 and redraws the cost and button state.
        CurDaiBi = 1;
        ChangeValue();
    }

    public override void Active()
    {
        base.Active();
    }

    public override void Hide()
    {
        base.Hide();
        // Stopping the timers here means a button held while the page closes does not keep
        // changing the value.
        TimerMgr.Instance.Destroy("ExchangeAddKey");
        TimerMgr.Instance.Destroy("ExchangeMinusKey");
    }
}
