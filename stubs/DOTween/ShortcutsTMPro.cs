// Stand-in for DOTween: the TextMeshPro shortcut (text colour).
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
            => TweenPlugins.Color(target, () => target.color, c => target.color = c, endValue, duration);
    }
}
