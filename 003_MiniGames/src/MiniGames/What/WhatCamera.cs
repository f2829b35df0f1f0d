/*
 * Drives a stage's camera: it tweens the Cinemachine orthographic size in while a shot charges and
 * back out on release, and it punches or shakes the camera transform on impacts and explosions.
 * Every Awake reassigns the static reference, so it points at whichever instance woke most
 * recently.
 */
using UnityEngine;
using Cinemachine;
using DG.Tweening;

namespace MiniGames.What
{
    public class WhatCamera : MonoBehaviour
    {
        public static WhatCamera cameraManager;

        float chargeZoom = 3.4f;

        public CinemachineVirtualCamera gameCamera;

        float initZoom;

        private void Awake()
        {
            cameraManager = this;
            gameCamera = GetComponent<CinemachineVirtualCamera>();
            initZoom = gameCamera.m_Lens.OrthographicSize;
        }

        Tween _currentTween;

        public void ChargeZoom()
        {
            // Completing a running zoom snaps it to its end value before the new 2 second tween
            // starts.
            if (_currentTween != null)
                _currentTween.Complete();

            _currentTween = DOTween.To(() => gameCamera.m_Lens.OrthographicSize, x => gameCamera.m_Lens.OrthographicSize = x, chargeZoom, 2f);
        }

        public void ReleaseZoom()
        {
            // Killing the tween leaves the lens at its current size, so the 0.2 second return
            // starts from wherever the charge zoom had reached.
            if (_currentTween != null)
                _currentTween.Kill();

            _currentTween = DOTween.To(() => gameCamera.m_Lens.OrthographicSize, x => gameCamera.m_Lens.OrthographicSize = x, initZoom, 0.2f);
        }

        public void ImpactShake(Vector2 velocity, Collision2D collision)
        {
            // A null collision makes no punch. Hits on "Course" divide by 100 and other hits by
            // 400, so a velocity of (2, 0) punches 0.02 or 0.005 units toward negative x.
            if(collision != null)
                if(collision.gameObject.name == "Course")
                {
                    velocity = velocity / 100f;
                    transform.DOComplete();
                    transform.DOPunchPosition(new Vector3(-velocity.x, -velocity.y, 0), 0.1f, 7, 1f);
                }
                else
                {
                    velocity = velocity / 400f;
                    transform.DOComplete();
                    transform.DOPunchPosition(new Vector3(-velocity.x, -velocity.y, 0), 0.1f, 7, 1f);
                }
        }

        public void ExplosionShake()
        {
            transform.DOComplete();
            transform.DOShakePosition(0.2f, 0.2f, 3, fadeOut: true);
        }
    }
}
