// Small working replacement for DOTween (DG.Tweening), not its code: tweens that move a value from its start to its
// end over their duration on the engine's frame loop, on scaled time unless SetUpdate(true) asks for unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal int completedLoops;
        internal bool unscaled;
        internal bool killed;
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;

        /// <summary>
        /// Kill takes no argument here. DOTween's Kill(bool complete) can also jump the tween to
        /// its end and fire OnComplete when passed true.
        /// </summary>
        public void Kill()
        {
            killed = true;
        }

        // Steps the tween by dt; false once it is over.
        internal bool Tick(float dt)
        {
            if (killed || (!ReferenceEquals(target, null) && target == null))
                return false;
            elapsed += dt;
            Step();
            if (onUpdate != null)
                onUpdate();
            if (elapsed < duration)
                return true;
            completedLoops++;
            if (loops >= 0 && completedLoops >= loops)
            {
                killed = true;
                if (onComplete != null)
                    onComplete();
                return false;
            }
            elapsed = 0;
            Rewind();
            return true;
        }

        internal abstract void Step();

        internal abstract void Rewind();
    }

    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> apply;
        bool begun;

        internal override void Step()
        {
            if (!begun)
            {
                begun = true;
                begin();
            }
            // apply gets the plain time fraction, so values move at an even pace. DOTween itself
            // eases by default with Ease.OutQuad, which slows a tween toward its end.
            apply(duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1);
        }

        // Each loop starts again from the value the first one started from.
        internal override void Rewind()
        {
            apply(0);
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        int current;

        internal override void Step()
        {
            float dt = elapsed - Offset(current);
            while (current < items.Count)
            {
                var item = items[current];
                float before = item.elapsed;
                if (item.Tick(Math.Min(dt, item.duration - before)))
                    break;
                dt -= item.duration - before;
                current++;
            }
        }

        float Offset(int index)
        {
            float sum = 0;
            for (int i = 0; i < index && i < items.Count; i++)
                sum += items[i].duration;
            return sum + (index < items.Count ? items[index].elapsed : 0);
        }

        internal override void Rewind()
        {
            current = 0;
            foreach (var item in items)
            {
                item.elapsed = 0;
                item.completedLoops = 0;
                item.killed = false;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Host.Updated += Update;
            Host.Cleared += active.Clear;
        }

        static void Update()
        {
            foreach (var tween in active.ToArray())
            {
                if (!tween.Tick(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime))
                    active.Remove(tween);
            }
        }

        internal static Tweener Make<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            var tween = new Tweener { target = target, duration = duration };
            tween.begin = () => start = getter();
            tween.apply = t => setter(lerp(start, endValue, t));
            active.Add(tween);
            return tween;
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(null, () => getter(), v => setter(v), endValue, duration, (a, b, t) => Mathf.RoundToInt(a + (b - a) * t));
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, () => getter(), v => setter(v), endValue, duration, Mathf.Lerp);
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            active.Add(sequence);
            return sequence;
        }

        internal static void Adopt(Sequence sequence, Tween tween)
        {
            active.Remove(tween);
            sequence.items.Add(tween);
            sequence.duration += tween.duration;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence sequence, Tween tween)
        {
            DOTween.Adopt(sequence, tween);
            return sequence;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.unscaled = isIndependentUpdate;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T OnUpdate<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onUpdate = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.x, v => target.localPosition.x = v, endValue, duration, Mathf.Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.y, v => target.localPosition.y = v, endValue, duration, Mathf.Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.alpha, v => target.alpha = v, endValue, duration, Mathf.Lerp);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, v => target.color.a = v, endValue, duration, Mathf.Lerp);
        }
    }
}
