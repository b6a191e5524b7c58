// Stand-in for the DOTween plug-in (DG.Tweening): tweens, their settings and the hidden updater.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Easing curves the game uses (tweens without SetEase use OutQuad, DOTween's default).</summary>
    public enum Ease
    {
        Linear,
        OutSine,
        InOutSine,
        InBack,
        OutBack
    }

    /// <summary>How a looping tween repeats: Yoyo goes back and forth.</summary>
    public enum LoopType
    {
        Yoyo
    }

    /// <summary>Callback of OnStart, OnUpdate and OnComplete.</summary>
    public delegate void TweenCallback();

    /// <summary>A running animation, advanced every frame until it completes or is killed.</summary>
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal int loops = 1;
        internal bool ignoreTimeScale;
        internal bool hasEase;
        internal Ease ease;
        internal bool started;
        internal bool killed;
        internal TweenCallback onStart, onUpdate, onComplete;

        /// <summary>Reads the start value.</summary>
        internal abstract void Begin();

        /// <summary>Sets the value at eased progress e (0 = start, 1 = end).</summary>
        internal abstract void Apply(float e);

        /// <summary>Advances by dt seconds; returns true when the tween has completed.</summary>
        internal bool Step(float dt)
        {
            elapsed += dt;
            if (!started)
            {
                if (elapsed < delay)
                {
                    return false;
                }
                started = true;
                Begin();
                onStart?.Invoke();
            }
            float time = elapsed - delay;
            if (duration <= 0f || (loops >= 0 && time >= duration * Math.Max(loops, 1)))
            {
                Finish();
                return true;
            }
            int cycle = (int)(time / duration);
            float p = time / duration - cycle;
            if (loops != 1 && cycle % 2 == 1)
            {
                p = 1f - p;
            }
            Apply(Evaluate(p));
            onUpdate?.Invoke();
            return false;
        }

        /// <summary>Jumps to the end value and fires OnUpdate and OnComplete.</summary>
        internal void Finish()
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            killed = true;
            // An even count of yoyo loops ends where it began.
            bool backAtStart = duration > 0f && loops > 1 && loops % 2 == 0;
            Apply(backAtStart ? 0f : 1f);
            onUpdate?.Invoke();
            onComplete?.Invoke();
        }

        float Evaluate(float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            const float c1 = 1.70158f;
            const float c3 = c1 + 1f;
            if (!hasEase)
            {
                return 1f - (1f - t) * (1f - t);
            }
            switch (ease)
            {
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.InBack:
                    return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack:
                    return 1f + c3 * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
                default:
                    return t;
            }
        }
    }

    /// <summary>A tween of one value; every DO* shortcut returns one. Settings return it for chaining.</summary>
    public abstract class Tweener : Tween
    {
        /// <summary>Sets the easing curve.</summary>
        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            hasEase = true;
            return this;
        }

        /// <summary>Waits this many seconds before starting.</summary>
        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        /// <summary>Plays loops times (-1 = forever), going back and forth.</summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            return this;
        }

        /// <summary>True: runs on unscaled time, so it goes on while timeScale is 0.</summary>
        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            ignoreTimeScale = isIndependentUpdate;
            return this;
        }

        /// <summary>Called once, when the tween begins after its delay.</summary>
        public Tweener OnStart(TweenCallback action)
        {
            onStart = action;
            return this;
        }

        /// <summary>Called after every step.</summary>
        public Tweener OnUpdate(TweenCallback action)
        {
            onUpdate = action;
            return this;
        }

        /// <summary>Called when the tween reaches its end.</summary>
        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    /// <summary>A tween of a T through a getter, a setter and an unclamped interpolation.</summary>
    internal sealed class Tweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T start;

        internal Tweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T end, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.end = end;
            this.duration = duration;
            DOTweenManager.Add(this);
        }

        internal override void Begin() => start = getter();

        internal override void Apply(float e) => setter(lerp(start, end, e));
    }

    /// <summary>Owns the running tweens and the hidden "[DOTween]" object that advances them.</summary>
    internal static class DOTweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent component;

        internal static void Add(Tween tween)
        {
            if (component == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                component = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        internal static void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                if (tween.target == null)
                {
                    tween.killed = true;
                    continue;
                }
                if (tween.Step(tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime))
                {
                    tween.killed = true;
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Kill(UnityEngine.Object target, bool complete)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed || !ReferenceEquals(tween.target, target))
                {
                    continue;
                }
                if (complete && target != null)
                {
                    tween.Finish();
                }
                tween.killed = true;
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    /// <summary>The behaviour on "[DOTween]" whose Update advances every tween.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTweenManager.Update();
        }
    }
}
