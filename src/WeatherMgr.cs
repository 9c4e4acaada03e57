/*
 * Switches the scene's weather by enabling one named child under the "Camera" root and one under
 * the "Light" root, both collected once when the singleton is created. ChangeWeather finds the
 * table row for the id and takes the sky color from the row, or from the caller when the row has
 * none. It sets the light intensity at once or tweens it over three seconds, then passes the color
 * on to the camera and fog managers. When the intensity settles, the player car's lights turn on
 * at 0.5 or below.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using System.Collections.Generic;

public class WeatherMgr
{
	/// <summary>
	/// Created lazily by GetInstance, which also runs Init once.
	/// </summary>
	private static WeatherMgr g_Instance = null;

	private const string cfg_CameraName = "Camera";
	private const string cfg_LightName = "Light";
	private GameObject m_CameraObj;
	private GameObject m_LightObj;

	private Transform[] m_CameraChildren;
	private Transform[] m_LightChildren;

	private TweenerCore<float, float, FloatOptions> lightDoTween;
	private TweenerCore<Vector4, Vector4, VectorOptions> SceneColorDoTween;
	private Vector4 m_curBgColor;

	private Camera m_CurCamera;
	private Light m_CurLight;
	public WeatherDesc m_CurWeatherDesc;
	List<WeatherDesc> m_WeatherList = new List<WeatherDesc>();
	public float Lightintensity=1.4f;
	private Light m_LastUseLight;
	public WeatherMgr()
	{
	
	}
	public static WeatherMgr GetInstance()
	{
		if (g_Instance == null)
		{
			g_Instance = new WeatherMgr();
			g_Instance.Init();
		}
		return g_Instance;
	}

	public void Init()
	{
		m_CameraObj = GameObject.Find(cfg_CameraName);
		if (m_CameraObj != null)
		{
			// The true argument also collects inactive variants. The result includes the root
			// itself, which the loops skip.
			m_CameraChildren = m_CameraObj.GetComponentsInChildren<Transform>(true);
		}
		m_LightObj = GameObject.Find(cfg_LightName);
		if(m_LightObj!=null)
		{
			m_LightChildren = m_LightObj.GetComponentsInChildren<Transform>(true);
		}

		m_WeatherList = Game.TableMgr.GetInstance().GetWeatherDescList();
	}

	public void ChangeWeather(int id, Vector4 cl,bool isTween=false)
	{
		if (id < 0)
		{
			// Negative ids map to 0, so ResetWeather's -1 selects the row with id 0.
			id = 0;
		}
		WeatherDesc Desc = m_WeatherList.Find(p => p.ID == id);
		m_CurWeatherDesc = Desc;
		m_CurCamera = m_CameraObj.GetComponentInChildren<Camera>();
		// The caller's Vector4 becomes the fallback color; a row color that is not empty and not
		// "undefined" takes precedence.
		Color c = cl;
		if (!string.IsNullOrEmpty (Desc.color) && Desc.color != "undefined") 
		{
			ColorUtility.TryParseHtmlString (Desc.color, out c);
		}
		foreach(var item in m_CameraChildren)
		{
			if (item == m_CameraObj.transform)
			{
				continue;
			}

			// Only direct children of the camera root are weather variants; deeper transforms are
			// skipped.
			if (item.parent != m_CameraObj.transform)
			{
				continue;
			}

			if (item.name == Desc.CameraPrefab)
			{
				item.gameObject.SetActive(true);
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}


		foreach (var item in m_LightChildren)
		{
			if (item == m_LightObj.transform)
			{
				continue;
			}

			// As in the camera loop, only direct children of the light root are weather variants.
			// m_CurLight keeps the last light found, even from an earlier weather if none matches now.
			if (item.parent != m_LightObj.transform)
			{
				continue;
			}

			if (item.name == Desc.LightPrefab)
			{
				item.gameObject.SetActive(true);
				m_CurLight = item.GetComponentInChildren<Light>();
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}

        if (m_CurLight != null)
        {
            // Without a tween, any running light tween is stopped and the intensity is applied at
            // once, and the car lights are updated too.
            if (!isTween)
            {
                if (lightDoTween != null)
                {
                    lightDoTween.Kill(false);
                }
                Lightintensity = Desc.intensity;
                onLightChanged();
                onLightChangeFinish();
            }
            else
            {
                PlayLightTween(Desc.intensity);
            }
        }




        // 设置摄像机背景颜色
        if (m_CurCamera != null)
        {
            CameraMgr.Inst.SetSkyColor(c, isTween);
        }
        // FogType -1 turns fog off, 0 uses the sky color c and 1 uses the row's fog color; any
        // other value leaves the fog as it is.
        switch ( m_CurWeatherDesc.FogType ){
            case (-1):
                FogMgr.GetInstance().CloseFog();
                break;
            case (0):
                FogMgr.GetInstance().OpenFog(c, m_CurWeatherDesc.FogStart, m_CurWeatherDesc.FogEnd, isTween);
                break;
            case (1):
                FogMgr.GetInstance().OpenFog(m_CurWeatherDesc.FogColor, m_CurWeatherDesc.FogStart, m_CurWeatherDesc.FogEnd, isTween);
                break;
        }
        
	}

	/// <summary>
	/// This overload never tweens, and it returns the chosen row's car control and turn parameters.
	/// </summary>
	public void ChangeWeather(int id, Vector4 cl,out float control,out float TurnFwdDuration)
	{
		ChangeWeather(id, cl, false);
		control = m_CurWeatherDesc.CarControlParam;
		TurnFwdDuration = m_CurWeatherDesc.CarTurnFwdDuration;
	}

	public void ResetWeather()
	{
		ChangeWeather(-1, CameraMgr.Inst.CurSkyColor,false);
	}

	public Light GetCurUseLight()
	{
		return m_CurLight;
	}

	void PlayLightTween(float finalParam)
	{
		if (lightDoTween!=null) {
			lightDoTween.Kill(false);
		}
		// The tween starts from the light's actual intensity. A gap of 0.05 or less skips it, for
		// example 1.40 to 1.43, and then the car lights are not updated either.
		Lightintensity = m_CurLight.intensity;
		if (Mathf.Abs(Lightintensity - finalParam) <= 0.05f) {
			return;
		}
		// Linear over 3 seconds. Each update writes the value to the light, and completion updates
		// the car lights.
		lightDoTween=DOTween.To(() => Lightintensity, v => Lightintensity = v, finalParam, 3f).SetEase(Ease.Linear).OnUpdate(onLightChanged).OnComplete(onLightChangeFinish);
	}
	private void onLightChanged()
	{
		m_CurLight.intensity = Lightintensity;
	}
	private void onLightChangeFinish(){
		if(CarMgr.GetInstance().PlayerCar!=null){
			// Car lights turn on when the final intensity is 0.5 or lower, for example 0.4, and
			// off at 0.6.
			CarMgr.GetInstance().EnableCarLight(Lightintensity <= 0.5f);
		}
	}
	private void PlaySceneColorChange(Color targetColor){
		if(SceneColorDoTween!=null){
			SceneColorDoTween.Kill(false);
		}
		// The ambient color tween starts from the current ambient light, stops any earlier color
		// tween and writes each step back to RenderSettings.
		m_curBgColor = RenderSettings.ambientLight;
		Vector4 v_c = targetColor;
		SceneColorDoTween = DOTween.To(()=> m_curBgColor, v=> m_curBgColor = v, v_c, 3f).SetEase(Ease.Linear).OnUpdate(onSceneColorChanged);
	}
	private void onSceneColorChanged(){
		RenderSettings.ambientLight = m_curBgColor;
	}
}
