/*
 * Runs the walking-home scene: while enabled it pushes its drunkenness settings into
 * InputModifier, and it manages a map overlay that Yarn scripts can open, close, disable or
 * enable. Update reads player 0's buttons to toggle the map and, while the map is closed and the
 * player is not locked, watches for a four-button combination that completes a mission and plays a
 * puke animation. While open, the map holds the player lock under its own key object.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;
using DG.Tweening;

namespace MiniGames.WalkingHome {
    public class WalkingHomeGame : SceneRunner {
        [Header("References")]
        public Image buttonImage;

        public Image mapImage;
        public Image mapUnderlayImage;

        private bool _isMapOpen = false;
        private bool _isMapDisabled = false;

        public  float drunknessAmount          = 90;
        public  float drunknessFrequency       = 0.5f;
        public  float drunknessStumbleAmount   = -.8f;
        public  float drunknessStumbleFrequency = 1f;
        public  float inputAmountCompensation  = .4f;

        /// <summary>
        /// A separate key for the map's player lock, so it is set and released apart from the lock
        /// PukeCr holds on this.
        /// </summary>
        private object _mapLock = new object();
        /// <summary>
        /// The map starts disabled and closed, so nothing reacts to input until EnableMap is
        /// called.
        /// </summary>
        protected override void OnEnable() {
            InputModifier.drunknessAmount = drunknessAmount;
            InputModifier.drunknessFrequency = drunknessFrequency;
            InputModifier.drunknessStumbleAmount = drunknessStumbleAmount;
            InputModifier.drunknessStumbleFrequency = drunknessStumbleFrequency;
            InputModifier.inputAmountCompensation = inputAmountCompensation;
            DisableMap();
        }

        protected override void OnDisable() {
            // Disabling zeroes the amounts and compensation but writes the frequencies back
            // unchanged.
            InputModifier.drunknessAmount = 0f;
            InputModifier.drunknessFrequency = drunknessFrequency;
            InputModifier.drunknessStumbleAmount = 0f;
            InputModifier.drunknessStumbleFrequency = drunknessStumbleFrequency;
            InputModifier.inputAmountCompensation = 0f;
        }

        protected override void Update() {
            if(_isMapDisabled) return;
            
            if (_isMapOpen) {
                if (ReInput.players.GetPlayer(0).GetButtonDown("A") || ReInput.players.GetPlayer(0).GetButtonDown("B") || ReInput.players.GetPlayer(0).GetButtonDown("Y")) {
                    CloseMap();
                }
            }
            else {
                if(LockManager.CheckLock(LockManager.LockType.Player)) return;
                
                if (ReInput.players.GetPlayer(0).GetButtonDown("Y")) {
                    OpenMap();
                    // Returning here keeps the same frame from reaching the combination check.
                    return;
                }

                // Fire3 must be pressed this frame while Fire1, Fire2 and Fire4 are held.
                if (ReInput.players.GetPlayer(0).GetButtonDown("Fire3") && ReInput.players.GetPlayer(0).GetButton("Fire2") && ReInput.players.GetPlayer(0).GetButton("Fire4") && ReInput.players.GetPlayer(0).GetButton("Fire1")) {
                    MissionManager.instance.CompleteMission("Find_PukeButton");
                    StartCoroutine(PukeCr());
                }
            }
        }

        private IEnumerator PukeCr() {
            // Holds the player lock for the whole sequence: two frames, a front turn and the PukeR
            // trigger, then 2 seconds.
            LockManager.SetLock(this, LockManager.LockType.Player);
            yield return null;
            yield return null;
            PlayerCharacterManager.instance.currentPlayerCharacter.Turn("fr");
            PlayerCharacterManager.instance.currentPlayerCharacter.SetAnimationTrigger("PukeR");
            yield return new WaitForSeconds(2f);
            LockManager.Unlock(this);
        }

        [YarnCommand("OpenMap")]
        public void OpenMap() {
            LockManager.SetLock(_mapLock, LockManager.LockType.Player);
            // Killing tweens stops a running close, whose completion would otherwise hide the map,
            // and the scale is reset because that close may have left it shrunk.
            mapImage.transform.DOKill();
            mapImage.transform.localScale = Vector3.one;
            mapImage.transform.DOPunchScale(Vector3.one * 0.04f, 0.2f, 1, 0.5f);
            mapImage.gameObject.SetActive(true);
            buttonImage.gameObject.SetActive(false);
            mapUnderlayImage.DOFade(0.2f, 0.2f);
            Audio.Event("walking_home_look_map");
            _isMapOpen = true;
        }

        [YarnCommand("CloseMap")]
        void CloseMap() {
            LockManager.Unlock(_mapLock);
            mapImage.transform.DOKill();
            // The map is hidden only once the shrink tween completes; the button comes back at
            // once.
            mapImage.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() => { mapImage.gameObject.SetActive(false); });
            buttonImage.gameObject.SetActive(true);
            mapUnderlayImage.DOFade(0, 0.2f);
            Audio.Event("walking_home_map_away");
            _isMapOpen = false;
        }

        [YarnCommand("DisableMap")]
        public void DisableMap() {
            // Hides the button, map and underlay; Update then ignores all input until EnableMap.
            mapUnderlayImage.DOFade(0, 0.2f);
            buttonImage.gameObject.SetActive(false);
            mapImage.gameObject.SetActive(false);
            _isMapDisabled = true;
        }

        [YarnCommand("EnableMap")]
        public void EnableMap() {
            // The button stays hidden while the map is open, as OpenMap hid it.
            if (!_isMapOpen) {
                buttonImage.gameObject.SetActive(true);
            }
            _isMapDisabled = false;
        }
    }
}
