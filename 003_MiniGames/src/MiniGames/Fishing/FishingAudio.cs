/*
 * Drives the fishing game's sound from the hook each frame: it feeds hook depth and hook speed to
 * audio parameters, and it starts or stops the reel loop when reeling begins or ends. Other
 * fishing scripts reach it through the static instance set in Awake and post one-shot events
 * through PlayOneShot.
 */
using UnityEngine;

namespace MiniGames.Fishing
{
    public class FishingAudio : MonoBehaviour
    {
        public static FishingAudio instance;

        public FishingHook hook;
        private bool localIsReeling = false;

        #region Unity Methods

        private void Awake()
        {
            instance = this;
        }

        private void Update()
        {
            Audio.Rtpc("fishingGame_depth", hook.transform.position.y);

            if (hook.isReeling)
            {
                // localIsReeling remembers the last state sent, so the loop start and stop events
                // each fire once per change rather than every frame.
                if (!localIsReeling)
                {
                    Audio.Event("fishingGame_reelInLoop", gameObject);
                    localIsReeling = true;
                }
            }
            else
            {
                if (localIsReeling)
                {
                    Audio.Event("fishingGame_reelInLoopSTOP", gameObject);
                    localIsReeling = false;
                }
            }

            float speed = hook._rigidbody.velocity.magnitude;
            Audio.Rtpc("fishingGame_hookSpeedRTPC", speed);
        }

        #endregion

        public void PlayOneShot(string eventName, string objectName)
        {
            // The event name is the two strings joined; callers here pass null as objectName,
            // which interpolates as empty, leaving eventName alone.
            Audio.Event($"{eventName}{objectName}", gameObject);
        }
    }
}
