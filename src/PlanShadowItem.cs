/*
 * At Start, turns off Unity shadow casting on each MeshRenderer under this object and collects
 * their materials, then writes one set of shadow parameters into each material: the object's world
 * position, the forward direction of the light from WeatherMgr, and a fixed plane, fade vector,
 * falloff and length. The values are written only once, so later movement of the object or light
 * does not update them.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

public class PlanShadowItem : MonoBehaviour
{
    public Light mLight;
    List<Material> mMatList = new List<Material>();
    UnityEngine.Vector4 _ShadowPlane = new UnityEngine.Vector4(0, 1, 0, -7);
    UnityEngine.Vector4 _ShadowFadeParams = new UnityEngine.Vector4(0, -1.5f, 0.3f, 0);

    void Start()
    {
        MeshRenderer[] allRenders = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer render in allRenders)
        {
            if (render == null)
                continue;
            render.shadowCastingMode = ShadowCastingMode.Off;
            // render.material gives each renderer its own material instance, so the values set
            // later reach only these renderers and not the shared asset.
            mMatList.Add(render.material);
        }
        mLight = WeatherMgr.GetInstance().GetCurUseLight();
        UpdateShader();
    }

    private void UpdateShader()
    {
        UnityEngine.Vector4 vPos = this.transform.position;

        // With no light found, nothing is written and the materials keep their previous values.
        if (mLight == null)
            return;

        UnityEngine.Vector4 vLightDir = mLight.transform.forward;

        foreach (Material mat in mMatList)
        {
            if (mat == null)
                continue;

            mat.SetVector("_WorldPos", vPos);
            mat.SetVector("_ShadowProjDir", vLightDir);
            mat.SetVector("_ShadowPlane", _ShadowPlane);
            mat.SetVector("_ShadowFadeParams", _ShadowFadeParams);
            mat.SetFloat("_ShadowFalloff", 1.35f);
            mat.SetFloat("_ShadowInvLen", 0);
        }
    }
}
