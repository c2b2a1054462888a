// Stand-in for DOTween (DG.Tweening), the tweening plug-in, with its UI module: tweens that advance
// with the engine's frames, run from a hidden component on a kept object made with the first tween.
// Each tween takes its start value on its first update, moves along its ease (OutQuad unless set) in
// scaled time, loops as set, and stops silently once its target object is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only Linear and OutQuad exist in this stub, whereas DOTween offers a much larger set of
    /// eases.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Only None exists here, whereas DOTween also scrambles with All, Uppercase, Lowercase,
    /// Numerals and Custom.
    /// </summary>
    public enum ScrambleMode { None }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal bool active = true;
        internal bool started;
        internal float position;
        internal int completedLoops;
        // Called on the first update: takes the start value and gives what sets the eased progress.
        internal Func<Action<float>> startup;
        private Action<float> apply;

        internal void Step(float deltaTime)
        {
            if (!started)
            {
                started = true;
                apply = startup();
            }
            position += deltaTime;
            bool finished = false;
            if (position >= duration)
            {
                if (loops >= 0 && completedLoops + 1 >= loops)
                {
                    finished = true;
                    position = duration;
                }
                else
                {
                    completedLoops++;
                    position = duration > 0 ? position % duration : 0;
                }
            }
            float progress = duration > 0 ? position / duration : 1;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1)
                progress = 1 - progress;
            apply(Eased(progress));
            if (onUpdate != null)
                onUpdate();
            if (finished)
            {
                active = false;
                if (onComplete != null)
                    onComplete();
            }
        }

        private float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class TweenerCore : Tweener
    {
    }

    // The hidden component that runs every tween once a frame.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Play(null, duration, () =>
            {
                float from = getter();
                return p => setter(Lerp(from, endValue, p));
            });
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Play(null, duration, () => p => setter(Lerp(startValue, endValue, p)));
        }

        internal static Tweener Play(object target, float duration, Func<Action<float>> startup)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            Tweener tween = new TweenerCore { target = target, duration = duration, startup = startup };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active)
                    continue;
                if (tween.target is UnityEngine.Object obj && obj == null)
                {
                    tween.active = false;
                    continue;
                }
                try
                {
                    tween.Step(deltaTime);
                }
                catch (Exception e)
                {
                    // As the plug-in's safe mode does: the faulty tween is killed, the others go on.
                    tween.active = false;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static int Kill(Component target, bool complete)
        {
            object transform = target != null ? target.transform : target;
            int killed = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                // Matching the transform as well goes beyond DOTween. There, DOKill on a component
                // kills only tweens whose target or id is that component, so here image.DOKill()
                // also stops a DOMove on the image's transform.
                if (tween.active && tween.target != null && (tween.target == (object)target || tween.target == transform))
                {
                    tween.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }

        internal static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        internal static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
        }

        internal static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t)
        {
            return t.active;
        }

        // Sends the tween to its end and calls its callbacks; tweens that loop forever have no end.
        public static void Complete(this Tween t)
        {
            if (!t.active || t.loops < 0)
                return;
            t.completedLoops = t.loops - 1;
            t.position = t.duration;
            t.Step(0);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete)
                t.Complete();
            t.active = false;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(target, duration, () =>
            {
                Vector3 from = target.position;
                return p =>
                {
                    Vector3 v = DOTween.Lerp(from, endValue, p);
                    target.position = new Vector3(DOTween.Snap(v.x, snapping), DOTween.Snap(v.y, snapping), DOTween.Snap(v.z, snapping));
                };
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(target, duration, () =>
            {
                float from = target.position.y;
                return p =>
                {
                    Vector3 v = target.position;
                    target.position = new Vector3(v.x, DOTween.Snap(DOTween.Lerp(from, endValue, p), snapping), v.z);
                };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = DOTween.Lerp(from, endValue, p);
            });
        }

        // Kills the tweens whose target is this component or its transform.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return p => target.anchoredPosition = new Vector2(
                    DOTween.Snap(DOTween.Lerp(from.x, endValue.x, p), snapping),
                    DOTween.Snap(DOTween.Lerp(from.y, endValue.y, p), snapping));
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(target, duration, () =>
            {
                float from = target.anchoredPosition.x;
                return p => target.anchoredPosition = new Vector2(
                    DOTween.Snap(DOTween.Lerp(from, endValue, p), snapping), target.anchoredPosition.y);
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(target, duration, () =>
            {
                float from = target.anchoredPosition.y;
                return p => target.anchoredPosition = new Vector2(
                    target.anchoredPosition.x, DOTween.Snap(DOTween.Lerp(from, endValue, p), snapping));
            });
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return DOTween.Play(target, duration, () =>
            {
                Color from = target.color;
                return p => target.color = new Color(DOTween.Lerp(from.r, endValue.r, p), DOTween.Lerp(from.g, endValue.g, p),
                    DOTween.Lerp(from.b, endValue.b, p), DOTween.Lerp(from.a, endValue.a, p));
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Play(target, duration, () =>
            {
                float from = target.alpha;
                return p => target.alpha = DOTween.Lerp(from, endValue, p);
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        private static Tweener Fade(Graphic target, float endValue, float duration)
        {
            return DOTween.Play(target, duration, () =>
            {
                float from = target.color.a;
                return p =>
                {
                    Color c = target.color;
                    target.color = new Color(c.r, c.g, c.b, DOTween.Lerp(from, endValue, p));
                };
            });
        }

        // Types the string out over the duration: the text shows as many of its first characters as
        // the tween has reached. Rich-text tags are typed out like any other characters.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // The richTextEnabled, scrambleMode and scrambleChars arguments are not read in this
            // stub. DOTween skips over tags when richTextEnabled is true and fills the untyped
            // characters according to the scramble mode.
            string text = endValue ?? "";
            return DOTween.Play(target, duration, () =>
                p => target.text = text.Substring(0, (int)Math.Round(text.Length * Math.Clamp(p, 0f, 1f))));
        }
    }
}
