// Stand-in for DOTween: the UI shortcuts (Image colour, fade and fill amount; CanvasGroup fade).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => TweenPlugins.Color(target, () => target.color, c => target.color = c, endValue, duration);

        /// <summary>Tweens the alpha of the image's colour.</summary>
        public static Tweener DOFade(this Image target, float endValue, float duration)
            => TweenPlugins.Alpha(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => TweenPlugins.Float(target, () => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration, false);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => TweenPlugins.Float(target, () => target.alpha, x => target.alpha = x, endValue, duration, false);
    }
}
