/*
 * Polls the first Rewired player's Fire1 to Fire4 buttons each frame, but only while the repeater
 * reports singing time. Presses and releases become signals for two reactors.
 */
using UnityEngine;

namespace MiniGames.Karaoke
{
    public class SingingInputHandler : MonoBehaviour
    {
        public SingingReactorRepeater reactorRepeater;
        public Reactor pressReactor;
        public Reactor releaseReactor;

        void Update() {
            if (!reactorRepeater.isSingingTime)
                return;

            for (int i = 0; i < 4; i++) {
                if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Fire" + (i + 1).ToString())) {
                    // Signals carry a zero-based index after the comma: pressing Fire3 sends
                    // "press2,2" and releasing it sends "release2,2". Either reactor may be left
                    // unset.
                    Play("press" + i.ToString() + "," + i);
                }
            }

            for (int i = 0; i < 4; i++) {
                if (Rewired.ReInput.players.GetPlayer(0).GetButtonUp("Fire" + (i + 1).ToString())) {
                    Release("release" + i + "," + i);
                }
            }
        }

        void Play(string eventName) {
            if (pressReactor)
                pressReactor.React(eventName);
        }

        void Release(string eventName) {
            if (releaseReactor)
                releaseReactor.React(eventName);
        }
    }
}
