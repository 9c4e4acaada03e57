/*
 * Holds an effect GameObject and the particle systems found under it at construction, so Active
 * and Disable can restart or clear them without searching again.
 */
using UnityEngine;

public class EffectBase
{
    GameObject obj;
    ParticleSystem[] AllParInChildren;
    int ParticleCount;
    public GameObject gameObject
    {
        get
        {
            return obj;
        }
    }

    public EffectBase(GameObject go)
    {
        obj = go;
        // Passing true finds the systems of an effect that is inactive now, which Active switches on.
        AllParInChildren = go.GetComponentsInChildren<ParticleSystem>(true);
        ParticleCount = AllParInChildren.Length;

    }

    public void Active()
    {
        // An inactive object is only activated; Play is called explicitly only when it was already
        // active.
        if (!obj.activeSelf)
        {
             obj.SetActive(true);
        }
        else
        {
            for (int i = 0; i < ParticleCount; i++)
            {
                AllParInChildren[i].Play();
            }
        }
        
    }

    /// <summary>
    /// Particles are cleared and stopped, but the object stays active, so the next Active takes the
    /// Play branch.
    /// </summary>
    public void Disable()
    {
        // Set AllParticle to Clear
        for (int i = 0; i < ParticleCount; i++)
        {
            AllParInChildren[i].Clear();
            AllParInChildren[i].Stop();
        }

    }
    public EffectBase Clone()
    {
        // The copy builds its own EffectBase and scans its own children.
        return new EffectBase(UnityEngine.Object.Instantiate(gameObject));
    }

}
