// Stand-in for DOTween (DG.Tweening): the shortcut tweens on Camera, TrailRenderer, SpriteRenderer and Rigidbody2D that the game calls.
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
            => DOTween.To(() => target.orthographicSize, x => target.orthographicSize = x, endValue, duration).SetTarget(target);
        public static Tweener DOTime(this TrailRenderer target, float endValue, float duration)
            => DOTween.To(() => target.time, x => target.time = x, endValue, duration).SetTarget(target);
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
            => DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        // The body is moved through MovePosition, so it gets there at the next physics step.
        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration)
            => DOTween.Make(() => target.position, target.MovePosition, endValue, duration, Vector2.LerpUnclamped).SetTarget(target);
    }
}
