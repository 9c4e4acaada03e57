using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Coins or diamonds flying from the middle of the screen to a target, opened by MoneyEffectMgr
/// with m_data = List&lt;object&gt; { Vector2 target, MoneyType }. Each arrival triggers
/// MoneyEffectPlayUpdate(type); after the last one the page closes and MoneyEffectPlayComplete fires.
/// </summary>
public class UIMoneyEffect : UIPage
{
    const int CoinCount = 6;
    /// <summary>
    /// Seconds between two coins leaving, and the flight time of one coin.
    /// </summary>
    const float Interval = 0.08f;
    const float MoveTime = 0.5f;

    private Transform m_MoneyTemplate;
    private Transform m_DiamondTemplate;
    private List<Transform> m_Coins = new List<Transform>();
    private MoneyType m_Type;
    private Vector3 m_StartPos;
    private Vector3 m_TargetPos;
    private float m_Time;
    private int m_Arrived;
    private Tween m_Tween;

    public UIMoneyEffect() : base(UIType.Mask, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefab/UIMoneyEffect";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        m_MoneyTemplate = RegistCompent<Transform>("money");
        m_DiamondTemplate = RegistCompent<Transform>("diamond");
        m_MoneyTemplate.gameObject.SetActive(false);
        m_DiamondTemplate.gameObject.SetActive(false);
    }

    public override void Refresh()
    {
        base.Refresh();
        // MoneyEffectMgr reuses its list for the next effect, so the values are copied out now.
        List<object> data = m_data as List<object>;
        m_TargetPos = (Vector2)data[0];
        m_Type = (MoneyType)data[1];
        m_StartPos = transform.position;
        StopFlight();
        Transform template = m_Type == MoneyType.Diamond ? m_DiamondTemplate : m_MoneyTemplate;
        for (int i = 0; i < CoinCount; i++)
        {
            Transform coin = Object.Instantiate(template, transform);
            coin.position = m_StartPos;
            m_Coins.Add(coin);
        }
        m_Time = 0;
        m_Arrived = 0;
        float total = MoveTime + (CoinCount - 1) * Interval;
        m_Tween = DOTween.To(() => m_Time, x => m_Time = x, total, total)
            .SetEase(Ease.Linear)
            .OnUpdate(UpdateCoins)
            .OnComplete(FlightComplete);
    }

    /// <summary>
    /// Coin i leaves at i * Interval and arrives MoveTime later.
    /// </summary>
    void UpdateCoins()
    {
        for (int i = 0; i < m_Coins.Count; i++)
        {
            float t = Mathf.Clamp01((m_Time - i * Interval) / MoveTime);
            m_Coins[i].position = Vector3.Lerp(m_StartPos, m_TargetPos, t);
            m_Coins[i].gameObject.SetActive(t > 0 && t < 1);
        }
        while (m_Arrived < m_Coins.Count && m_Time >= m_Arrived * Interval + MoveTime)
        {
            m_Arrived++;
            EventManager.Trigger<MoneyType>(EventEnum.MoneyEffectPlayUpdate, m_Type);
        }
    }

    void FlightComplete()
    {
        m_Tween = null;
        while (m_Arrived < m_Coins.Count)
        {
            m_Arrived++;
            EventManager.Trigger<MoneyType>(EventEnum.MoneyEffectPlayUpdate, m_Type);
        }
        PageMgr.ClosePage<UIMoneyEffect>();
        EventManager.Trigger(EventEnum.MoneyEffectPlayComplete);
    }

    void StopFlight()
    {
        if (m_Tween != null)
        {
            m_Tween.Kill();
            m_Tween = null;
        }
        for (int i = 0; i < m_Coins.Count; i++)
        {
            Object.Destroy(m_Coins[i].gameObject);
        }
        m_Coins.Clear();
    }

    public override void Active()
    {
        base.Active();
    }

    /// <summary>
    /// A close before the end (UICurrency.OnDisable closes it) stops the flight without the
    /// complete event.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        StopFlight();
    }
}
