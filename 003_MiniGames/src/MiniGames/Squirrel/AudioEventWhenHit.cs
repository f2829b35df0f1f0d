/*
 * On a collision from an object tagged hitMeTag, while active and enabled, sends the relative
 * speed to rtpc_ball_velocity, then posts audioEvent on this object.
 */
using UnityEngine;

namespace MiniGames.Squirrel {
    public class AudioEventWhenHit : MonoBehaviour
    {
        public string audioEvent;

        public string hitMeTag = "MiniGame/Ball";

        private void OnCollisionEnter2D(Collision2D collision) {
            if (!isActiveAndEnabled) {
                return;
            }
            if(collision.gameObject.CompareTag(hitMeTag)) {
                AkSoundEngine.SetRTPCValue("rtpc_ball_velocity", collision.relativeVelocity.magnitude);
                Audio.Event(audioEvent, gameObject, false);
            }
        }
    }
}
