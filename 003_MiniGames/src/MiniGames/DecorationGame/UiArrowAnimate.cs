/*
 * Reactor for a UI arrow. From Start it tweens its anchored x by moveXamount over duration along
 * curve, restarting forever. React punches its scale when the signal names its direction.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace MiniGames.DecorationGame
{
    public class UiArrowAnimate : Reactor
    {
        public float moveXamount;
        public float duration;
        public AnimationCurve curve;

        public MoveDirection reactTo;
        
        private RectTransform _rectTransform;
        private Tween _reactTween;

        public override Coroutine React(string signal)
        {
            // The signal must match the enum name exactly, e.g. "Right" for MoveDirection.Right.
            if (reactTo.ToString() == signal)
            {
                // Completes the previous punch so rapid signals do not stack scale offsets.
                _reactTween?.Complete();
                // The x term flips with the arrow's facing. At scale.x 1 the punch is (-0.2, 0.2,
                // 0.2); at -1 it is (0.2, 0.2, 0.2). Either way the width shrinks in magnitude
                // while the height grows.
                _reactTween = _rectTransform.DOPunchScale(0.2f * new Vector3(-Mathf.Sign(_rectTransform.localScale.x), 1,1), 0.2f, 10);
            }

            return null;
        }

        void Start()
        {
            _rectTransform = GetComponent<RectTransform>();
            _rectTransform.DOAnchorPosX(_rectTransform.anchoredPosition.x + moveXamount, duration).SetEase(curve).SetLoops(-1);
        }
    } 
}
