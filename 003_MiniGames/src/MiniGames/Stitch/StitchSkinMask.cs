/*
 * Each frame, places this object at bottomTransform and stretches it 50 wide and up to
 * topTransform's height.
 */
using UnityEngine;

namespace MiniGames.Stitch {
    public class StitchSkinMask : MonoBehaviour {
        public Transform bottomTransform;
        public Transform topTransform;

        private void Update() {
            transform.position = bottomTransform.position;
            transform.localScale = new Vector3(50f, topTransform.position.y - bottomTransform.position.y, 1);
        }
    }
}
