/*
 * Pops the shooter ghost from nothing to full size over 0.3 seconds each time a shot is fired.
 */
using UnityEngine;
using DG.Tweening;

namespace MiniGames.What
{
    public class WhatShooterGhost : MonoBehaviour
    {
        public void Shoot()
        {
            // Completing first finishes any earlier pop, so rapid shots restart cleanly.
            transform.DOComplete();
            transform.localScale = new Vector3(0, 0, 1);
            transform.transform.DOScale(new Vector3(1, 1, 1), 0.3F);
        }
    }
}
