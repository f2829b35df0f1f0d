/*
 * Tilts the rod with the cast charge: each charge update turns its rigidbody from its starting
 * angle toward 0 degrees.
 */
using UnityEngine;
using MiniGames.Fishing;

namespace MiniGames.Fishing {
    public class FishingRod : MonoBehaviour {
        float _startRotation;
        Rigidbody2D _rigidbody;

        void Awake() {
            _rigidbody = GetComponent<Rigidbody2D>();
            _startRotation = _rigidbody.rotation;
        }

        private void OnEnable() {
            FishingHook.OnUpdateCharge += HandleUpdateCharge;
        }

        private void OnDisable() {
            FishingHook.OnUpdateCharge -= HandleUpdateCharge;
        }

        private void HandleUpdateCharge(float amount) {
            // Lerp clamps amount to 0..1, so with a start of 40, amount 0.5 gives 20 and 1 gives
            // 0.
            _rigidbody.MoveRotation(Mathf.Lerp(_startRotation, 0, amount));
        }
    }
}
