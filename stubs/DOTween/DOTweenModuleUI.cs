// Stand-in for DOTween's UI module (DG.Tweening): the shortcut tweens on UI graphics that the game calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => DOTween.To(() => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration).SetTarget(target);
    }
}
