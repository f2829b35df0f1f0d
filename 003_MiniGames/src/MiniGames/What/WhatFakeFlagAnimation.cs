/*
 * Releases a fake flag ball so that it can be struck for real.
 */
using UnityEngine;

namespace MiniGames.What
{
    public class WhatFakeFlagAnimation : MonoBehaviour
    {
        public WhatGolfable golfable;

        public void AnimEnd()
        {
            // While flagBall is set, Hit only starts the flag animation.
            golfable.flagBall = false;
        }
    }
}
