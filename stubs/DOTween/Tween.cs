// Stand-in for DG.Tweening.Tween / Tweener / TweenerCore (DOTween tween library): one value moved from start to end over time.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Holds no delay, time scale, pause or rewind, which the library's Tween has. A tween here
    /// only steps forward each frame until it ends or is killed.
    /// </summary>
    public abstract class Tween
    {
        public object id;
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate, onComplete;
        internal UnityEngine.Object target;
        internal bool active = true;
        bool started;

        protected abstract void Startup();
        protected abstract void Apply(float easedTime);

        // Stops the tween; with complete it first jumps to the end and calls OnComplete.
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete)
            {
                if (!started) { started = true; Startup(); }
                Apply(Evaluate(loops > 0 && loops % 2 == 0 && loopType == LoopType.Yoyo ? 0f : 1f));
                Call(onComplete);
            }
            active = false;
            DOTween.Remove(this);
        }

        internal void Step(float dt)
        {
            bool targetGone = !ReferenceEquals(target, null) && target == null;
            if (!targetGone)
            {
                try
                {
                    if (!started) { started = true; Startup(); }
                    elapsed += dt;
                    bool done = loops >= 0 && elapsed >= duration * loops;
                    float t;
                    int loop;
                    if (duration <= 0f) { t = 1f; loop = loops > 0 ? loops - 1 : 0; done = loops >= 0; }
                    else if (done) { t = 1f; loop = loops - 1; }
                    else { loop = (int)(elapsed / duration); t = (elapsed - loop * duration) / duration; }
                    if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
                    Apply(Evaluate(t));
                    Call(onUpdate);
                    if (done && active)
                    {
                        active = false;
                        DOTween.Remove(this);
                        Call(onComplete);
                    }
                    return;
                }
                catch (Exception e) { Debug.LogWarning("DOTween: tween killed after an error: " + e); }
            }
            active = false;
            DOTween.Remove(this);
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        // Like DOTween's safe mode, an error inside a callback is logged and the tween goes on.
        static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: error inside a tween callback: " + e); }
        }
    }

    public abstract class Tweener : Tween { }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly T2 endValue;
        readonly Func<T1, T2, float, T1> lerp;
        T1 startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        protected override void Startup() { startValue = getter(); }
        protected override void Apply(float easedTime) { setter(lerp(startValue, endValue, easedTime)); }
    }
}
