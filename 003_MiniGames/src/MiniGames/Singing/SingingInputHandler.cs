/*
 * Turns player 0's four Fire buttons into reactor signals while the repeater's isSingingTime is
 * set. Presses go to pressReactor and releases to releaseReactor. Each signal is "press" or
 * "release", the index, a comma and the index again, so the number after the comma is the note.
 */
using UnityEngine;
using Rewired;

namespace MiniGames.Singing
{
    public class SingingInputHandler : MonoBehaviour
    {
        public SingingReactorRepeater reactorRepeater;

        public Reactor pressReactor;
        public Reactor releaseReactor;

        void Update()
        {
            // Releases are also dropped outside singing time, so a button held past the end of a
            // window sends no release.
            if (reactorRepeater.isSingingTime)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (ReInput.players.GetPlayer(0).GetButtonDown("Fire" + (i + 1)))
                    {
                        // For example, Fire3 gives index 2 and the signal "press2,2".
                        Play("press" + i + "," + i);
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    if (ReInput.players.GetPlayer(0).GetButtonUp("Fire" + (i + 1)))
                    {
                        Release("release" + i + "," + i);
                    }
                }
            }
        }

        void Play(string eventName)
        {
            if (pressReactor)
            {
                pressReactor.React(eventName);
            }
        }

        void Release(string eventName)
        {
            if (releaseReactor)
            {
                releaseReactor.React(eventName);
            }
        }
    }
}
