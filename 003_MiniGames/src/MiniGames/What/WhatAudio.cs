/*
 * Wraps Audio.Event in an instance method taking the event name, so a component reference can post
 * sounds.
 */
using UnityEngine;

namespace MiniGames.What
{
    public class WhatAudio : MonoBehaviour
    {
        public void PlaySound(string eventName)
        {
            Audio.Event(eventName);
        }
    }
}
