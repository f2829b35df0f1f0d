/*
 * Holds the balloon that stickers are parented to, counts them, and slides it out and back in with
 * DOTween. FacesGameManager waits on stickerCount and runs ExitCr, Clear and EnterCr in that order
 * between faces. The static instance is set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MiniGames.Faces;

namespace MiniGames.Faces {
    public class FacesBalloon : MonoBehaviour {
        public static FacesBalloon instance;

        public Collider2D collider;

        /// <summary>
        /// The first child is not counted and Clear keeps it, so three stickers on the balloon give
        /// childCount 4 and a count of 3.
        /// </summary>
        public int stickerCount => transform.childCount - 1;
        Vector3 _startLocalPosition;

        private void Awake() {
            instance = this;

            _startLocalPosition = transform.localPosition;
            collider = GetComponent<Collider2D>();
        }

        public IEnumerator ExitCr() {
            Audio.Event("and_cave_paper_balloon_fly_out");
            yield return transform.DOLocalMoveX(10, 0.7f).SetEase(Ease.InBack).WaitForCompletion();
        }

        public IEnumerator EnterCr() {
            transform.localPosition = _startLocalPosition + Vector3.left * 10;
            yield return transform.DOLocalMoveX(_startLocalPosition.x, 0.7f).SetEase(Ease.OutBack).WaitForCompletion();
        }

        public void Clear() {
            for (int i = transform.childCount - 1; i > 0; i--) {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
