// Stand-in for DOTween: the SpriteRenderer shortcuts (colour and fade).
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
            => TweenPlugins.Color(target, () => target.color, c => target.color = c, endValue, duration);

        /// <summary>Tweens the alpha of the sprite's colour.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => TweenPlugins.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
    }
}
