/*
 * Scales a transition mask between 0 and 30 over 1.2 seconds, open or close. The game loop waits
 * that same 1.2 seconds around each fade.
 */
using UnityEngine;
using DG.Tweening;

namespace MiniGames.What
{
    public class WhatFader : MonoBehaviour
    {
        private void Awake()
        {
            transform.localScale = new Vector3(0, 0f, 1);
        }

        public void OpenFade()
        {
            // Killing first stops a fade in progress from fighting the new one. Setting the start
            // scale explicitly means each fade always runs the full range.
            transform.DOKill();
            transform.localScale = new Vector3(0, 0f, 1);
            transform.DOScale(new Vector3(30, 30f, 1), 1.2f);
        }

        public void CloseFade()
        {
            transform.DOKill();
            transform.localScale = new Vector3(30, 30f, 1);
            transform.DOScale(new Vector3(0, 0f, 1), 1.2f);
        }
    }
}
