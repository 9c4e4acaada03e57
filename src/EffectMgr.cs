/*
 * Keeps one lazily created shared instance that GetInstance returns; the class holds no state or
 * other behaviour.
 */
using UnityEngine;
using Game;
using DG.Tweening;

public class EffectMgr
{


    public EffectMgr()
    {

    }

    /// <summary>
    /// 获取配置single实例
    /// </summary>
    private static EffectMgr g_Instance = null;
    
    public static EffectMgr GetInstance()
    {
        if (g_Instance == null) { g_Instance = new EffectMgr(); }
        return g_Instance;
    }


}
