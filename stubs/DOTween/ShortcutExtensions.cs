// Stand-in for DOTween (DG.Tweening): the shortcut tweens on Transform and RectTransform that the game calls.
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
        public static Tweener DOScale(this Transform target, float endValue, float duration) => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
            => DOTween.To(() => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration).SetTarget(target);

        // LocalAxisAdd: turns by endValue (euler degrees, may pass 360) about the local axes from the rotation at the start.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            // The mode argument is never read, so every mode, Fast included, turns as LocalAxisAdd
            // does here, whereas DOTween's Fast mode takes the shortest path to the end rotation.
            Quaternion start = Quaternion.identity;
            return DOTween.To(() => { start = target.localRotation; return 0f; }, k => target.localRotation = start * Quaternion.Euler(endValue * k), 1f, duration).SetTarget(target);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => DOTween.Make(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, Vector2.LerpUnclamped).SetTarget(target);
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
            => DOTween.To(() => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration).SetTarget(target);
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => DOTween.To(() => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration).SetTarget(target);
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
            => DOTween.Make(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, Vector2.LerpUnclamped).SetTarget(target);
    }
}
