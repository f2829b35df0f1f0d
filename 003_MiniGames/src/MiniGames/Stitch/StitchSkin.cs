/*
 * Moves a skin piece: Poke drags it, Release tweens it back to its Start position over 0.3 s, and
 * Tighten punches its rotation while easing it to local endPosition over 0.8 s.
 */
using DG.Tweening;
using UnityEngine;

namespace MiniGames.Stitch {
    public class StitchSkin : MonoBehaviour {
        public Vector3 endPosition;
        public Vector3 punchRotation;
        
        private Vector3 _startPosition;

        private void Start() {
            _startPosition = transform.position;
        }

        public void Tighten() {
            transform.DOPunchRotation(punchRotation, 0.8f, 1, 1f);
            transform.DOLocalMove(endPosition, 0.8f).SetEase(Ease.OutBack);
        }

        public void Poke(Vector2 movement) {
            transform.Translate(movement);
        }

        public void Release() {
            transform.DOMove(_startPosition, 0.3f);
        }
    }
}
