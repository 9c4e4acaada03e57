/*
 * Opens and closes the UIMoneyEffect page for a money effect, through a lazily created singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoneyEffectMgr
{
    private List<object> m_DataList = new List<object>();
    private static MoneyEffectMgr _Instance;

    public static MoneyEffectMgr GetInstance()
    {
        if (_Instance == null)
        {
            _Instance = new MoneyEffectMgr();
        }
        return _Instance;
    }

    public void ShowMoneyEffect(Vector2 targetPos, MoneyType type = MoneyType.Diamond)
    {
        // One list is reused: it is cleared, then filled with the target position and then the
        // money type.
        m_DataList.Clear();
        m_DataList.Add(targetPos);
        m_DataList.Add(type);
        PageMgr.ShowPage<UIMoneyEffect>(m_DataList);
    }

    public void CloseMoneyEffect()
    {
        PageMgr.ClosePage<UIMoneyEffect>();
    }
}
