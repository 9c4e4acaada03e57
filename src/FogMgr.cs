/*
 * Drives Unity's global fog through RenderSettings from a lazily created singleton. The
 * constructor forces linear fog with a range of 45 to 100. OpenFog turns fog on and either sets
 * colour, start and end distance at once, or tweens each of them over three seconds with DOTween.
 * The tweens move private mirror fields, and their OnUpdate handlers copy those fields into
 * RenderSettings on every step. CloseFog only disables fog and leaves the values and any running
 * tweens as they are.
 */
using DG.Tweening;
using UnityEngine;

public class FogMgr
{
    private static FogMgr g_Instance = null;
    public static FogMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new FogMgr();
        }
        return g_Instance;
    }

    /// <summary>
    /// These are the fields the tweens animate. OpenFog reloads them from RenderSettings, so they
    /// serve only as start points and can go stale between calls.
    /// </summary>
    private Vector4 m_curFogColor = Vector4.zero;
    private float m_curFogStartDis = 45;
    private float m_curFogEndDis = 100;
    private Tweener fogColorDoTween;
    private Tweener fogStartDoTween;
    private Tweener fogEndDoTween;

    public FogMgr()
    {
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogStartDistance = 45;
        RenderSettings.fogEndDistance = 100;
    }

    public void OpenFog(Vector4 tarColor, float fStartParam, float fEndParam, bool isTween)
    {
        RenderSettings.fog = true;
        // Reading the live values makes a new tween start from wherever the fog is now, even in
        // the middle of an earlier tween. For example, a start distance of 70 reached partway
        // through a tween from 45 to 100 becomes the new starting value.
        m_curFogColor = RenderSettings.fogColor;
        m_curFogStartDis = RenderSettings.fogStartDistance;
        m_curFogEndDis = RenderSettings.fogEndDistance;
        // Any earlier tweens are killed first, so neither a second set of tweens nor an instant
        // change is overwritten by them.
        if (fogColorDoTween != null)
        {
            fogColorDoTween.Kill();
        }
        if (fogStartDoTween != null)
        {
            fogStartDoTween.Kill();
        }
        if (fogEndDoTween != null)
        {
            fogEndDoTween.Kill();
        }
        if (isTween)
        {
            // The setter only moves the field. DoSetFogColor, run from OnUpdate, is what pushes
            // each step into RenderSettings.
            fogColorDoTween = DOTween.To(() =>
            {
                return m_curFogColor;
            }, (v) =>
            {
                m_curFogColor = v;
            }, tarColor, 3).SetEase(Ease.Linear).OnUpdate(DoSetFogColor);
            fogStartDoTween = DOTween.To(() =>
            {
                return m_curFogStartDis;
            }, (v) =>
            {
                m_curFogStartDis = v;
            }, fStartParam, 3).SetEase(Ease.Linear).OnUpdate(DoSetStartParam);
            fogEndDoTween = DOTween.To(() =>
            {
                return m_curFogEndDis;
            }, (v) =>
            {
                m_curFogEndDis = v;
            }, fEndParam, 3).SetEase(Ease.Linear).OnUpdate(DoSetEndParam);
        }
        else
        {
            // Without a tween the target values apply at once.
            RenderSettings.fogColor = tarColor;
            RenderSettings.fogStartDistance = fStartParam;
            RenderSettings.fogEndDistance = fEndParam;
        }
    }

    private void DoSetFogColor()
    {
        RenderSettings.fogColor = m_curFogColor;
    }

    private void DoSetStartParam()
    {
        RenderSettings.fogStartDistance = m_curFogStartDis;
    }

    private void DoSetEndParam()
    {
        RenderSettings.fogEndDistance = m_curFogEndDis;
    }

    public void CloseFog()
    {
        RenderSettings.fog = false;
    }
}
