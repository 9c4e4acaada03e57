// Stand-in for DG.Tweening.DOTween (DOTween tween library): creates tweens and runs them each frame from a hidden runner.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only four of the library's eases and two of its loop types exist here; the library also has
    /// the Back, Elastic and Bounce eases and an Incremental loop type.
    /// </summary>
    public enum Ease { Linear, InSine, InOutSine, OutQuad }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static DOTweenComponent runner;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }
        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }
        public static TweenerCore<Vector4, Vector4, VectorOptions> To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration)
        {
            return Add(new TweenerCore<Vector4, Vector4, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        // Kills every running tween whose id equals the given id; a null id kills nothing. Returns the count.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int n = 0;
            // Unlike DOTween, whose Kill also stops tweens that have the given object as their
            // target, this stub compares the argument only with each tween's id.
            foreach (var t in active.ToArray())
                if (targetOrId.Equals(t.id)) { t.Kill(complete); n++; }
            return n;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                active.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            active.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) { active.Remove(tween); }

        // One frame: advances every tween that was running when the frame began.
        internal static void Update(float dt)
        {
            foreach (var t in active.ToArray())
                if (t.active) t.Step(dt);
        }

        internal static void Clear() { active.Clear(); }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // The hidden runner: a MonoBehaviour on the "[DOTween]" object, made on the first tween.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(Time.deltaTime); }
        void OnDestroy() { DOTween.Clear(); }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
}
