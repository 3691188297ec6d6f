// Stand-in for DOTween (DG.Tweening): a fade runs on the player's frame loop and reaches its end
// value after its delay and duration, then calls OnComplete. Easing is not modelled.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { OutCirc }

    public class Tween
    {
        internal float delay, duration;
        internal System.Action apply;
        internal TweenCallback onComplete;
        internal void Schedule() { Player.After(0, Start); }
        private void Start() { Player.After(delay + duration, Finish); }
        private void Finish() { apply?.Invoke(); onComplete?.Invoke(); }
    }
    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            Tweener t = new Tweener { duration = duration };
            t.apply = () => { if (target != null) { Color c = target.color; c.a = endValue; target.color = c; } };
            t.Schedule();
            return t;
        }
    }

    /// <summary>The DOTween Pro animation component, as a prefab carries it.</summary>
    public class DOTweenAnimation : MonoBehaviour { }
}
