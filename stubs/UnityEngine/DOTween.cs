// Stand-in for DOTween (the one local-move tween the game uses), run from a hidden runner object.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback onComplete;

        // Moves the tween on by scaled seconds; true once it is over.
        internal abstract bool Advance(float deltaTime);
    }

    public abstract class Tweener : Tween
    {
    }

    // Moves a transform's localPosition.y linearly, from where it is when the tween first runs.
    internal sealed class LocalMoveYTweener : Tweener
    {
        private readonly Transform _target;
        private readonly float _endValue;
        private readonly float _duration;
        private float _startValue;
        private float _elapsed = -1f;

        public LocalMoveYTweener(Transform target, float endValue, float duration)
        {
            _target = target;
            _endValue = endValue;
            _duration = duration;
        }

        internal override bool Advance(float deltaTime)
        {
            // A destroyed target ends the tween quietly, without OnComplete.
            if (_target == null)
            {
                return true;
            }
            if (_elapsed < 0f)
            {
                _startValue = _target.localPosition.y;
                _elapsed = 0f;
            }
            _elapsed += deltaTime;
            float t = _duration > 0f ? Mathf.Clamp01(_elapsed / _duration) : 1f;
            Vector3 position = _target.localPosition;
            position.y = _startValue + (_endValue - _startValue) * t;
            _target.localPosition = position;
            if (t < 1f)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        private static DOTweenRunner _runner;

        public static void Init()
        {
            Add(null);
        }

        // Creates the runner on first use, and again after it was destroyed.
        internal static void Add(Tween tween)
        {
            if (_runner == null)
            {
                _runner = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
            }
            if (tween != null)
            {
                _runner.tweens.Add(tween);
            }
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        [System.NonSerialized] internal List<Tween> tweens = new List<Tween>();

        private void Update()
        {
            // A snapshot, so an OnComplete may start new tweens.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.Advance(Time.deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            var tween = new LocalMoveYTweener(target, endValue, duration);
            DOTween.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
