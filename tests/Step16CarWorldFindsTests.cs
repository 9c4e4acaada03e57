using System;
using UnityEngine;
using Xunit;

// The racing car's turns and lean, the AI's drift circle, the weather's light and fog, and effects.
public class Step16CarWorldFindsTests
{
    const string Car = "CarRoot/car_01(Clone)";
    const string ToRace = "wait 6\nclick UIGuide/bgImg/otherPar/btnFight\nwait 6\nclick FightButton\nwait 3\n";

    // Angles read as -180..180.
    static float Signed(float deg) { return deg > 180f ? deg - 360f : deg; }

    [Fact]
    public void ADriftLeansTheCarByItsTiltAngleAndTheCarFacesTheWayItDrivesOutOfTheFinish()
    {
        // Car 1 leans 10° in a drift (car table turnTiltAngle), however long its yaw tween runs.
        float[] drifting = ExampleInProcess.Create<World>().RunAndReadEuler(ToRace + "press\nwait 0.4", Car);
        Assert.True(Math.Abs(Signed(drifting[2])) <= 10.01f, "roll " + drifting[2]);
        // The finish sends the car on along -z (the finish collider faces +z); it turns to face -z (yaw 180).
        float[] finished = ExampleInProcess.Create<World>().RunAndReadEuler(ToRace + "collide " + Car + " 10\nwait 1", Car);
        Assert.True(Math.Abs(Math.Abs(Signed(finished[1])) - 180f) < 1f, "yaw " + finished[1]);
    }

    [Fact]
    public void TheAIsDriftCircleLiesBesideACarDrivingStraightAlongZ()
    {
        var ai = (CarAIControl)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(CarAIControl));
        var side = (Vector3)typeof(CarAIControl).GetMethod("GetVerticalDir", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(ai, new object[] { new Vector3(0f, 0f, -1f) });
        Assert.True(Math.Abs(side.magnitude - 1f) < 1e-4f && Math.Abs(side.z) < 1e-4f, side.ToString());
    }

    [Fact]
    public void AnInstantWeatherChangeOutlastsAnEarlierTweenAndKeepsItsLightOn()
    {
        // Dusk (light 0.5, fog 30-160) is tweened in; a second later the fog weather (0.8, fog 20-120) is set at once.
        float[] r = ExampleInProcess.Create<World>().WeatherAfterTweenThenInstant();
        Assert.Equal(1f, r[0]); // the chosen light prefab's light child stays on
        Assert.Equal(0.8f, r[1], 3);
        Assert.Equal(20f, r[2], 3);
        Assert.Equal(120f, r[3], 3);
    }

    [Fact]
    public void AnEffectFacesItsDirectionAndAnEffectMadeInactiveControlsItsParticles()
    {
        float[] r = ExampleInProcess.Create<World>().Effects();
        Assert.True(Math.Abs(r[0] - 1f) < 1e-4f, "effect forward x " + r[0]);
        Assert.Equal(1f, r[1]); // Active on the active effect plays its particles
        Assert.Equal(0f, r[2]); // Disable stops them
    }

    // The game in an application domain of its own, so its singletons start afresh.
    public sealed class World : ExampleInProcess
    {
        public float[] RunAndReadEuler(string script, string path)
        {
            Run(script);
            var e = GameObject.Find(path).transform.eulerAngles;
            return new[] { e.x, e.y, e.z };
        }

        public float[] WeatherAfterTweenThenInstant()
        {
            GameEngine.LoadTables();
            new GameObject("Camera");
            var root = new GameObject("Light");
            GameObject lamp = null;
            foreach (string name in new[] { "Light_Sunny", "Light_Fog", "Light_Dusk" })
            {
                var variant = new GameObject(name);
                variant.transform.SetParent(root.transform);
                var child = new GameObject("Directional Light", typeof(Light));
                child.transform.SetParent(variant.transform);
                if (name == "Light_Fog") lamp = child;
            }
            var weather = WeatherMgr.GetInstance();
            weather.ChangeWeather(0, Color.white, false);
            weather.ChangeWeather(2, Color.white, true);
            EngineHost.Run(1f);
            weather.ChangeWeather(1, Color.white, false);
            EngineHost.Run(3.5f);
            return new[] { lamp.activeInHierarchy ? 1f : 0f, lamp.GetComponent<Light>().intensity, RenderSettings.fogStartDistance, RenderSettings.fogEndDistance };
        }

        public float[] Effects()
        {
            GameEngine.Init();
            var parent = new GameObject("parent");
            var effect = Game.PlayEffect.PlayGameEffect("car_drop", Vector3.zero, Vector3.right, parent);
            var go = new GameObject("effect");
            new GameObject("particles", typeof(ParticleSystem)).transform.SetParent(go.transform);
            go.SetActive(false);
            var fx = new EffectBase(go);
            fx.Active();
            fx.Active();
            var ps = go.GetComponentInChildren<ParticleSystem>();
            float played = ps.isPlaying ? 1f : 0f;
            fx.Disable();
            return new[] { effect.transform.forward.x, played, ps.isPlaying ? 1f : 0f };
        }
    }
}
