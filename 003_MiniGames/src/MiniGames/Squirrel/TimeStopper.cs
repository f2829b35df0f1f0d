/*
 * Freezes and resumes game time for the squirrel minigame through Time.timeScale. It remembers the
 * frozen state so it can be reapplied after a pause ends.
 */
using UnityEngine;

namespace MiniGames.Squirrel
{
    public class TimeStopper : MonoBehaviour
    {
        private bool _isStopped;
        private void OnEnable()
        {
            Pause.OnUnpause += HandleUnpause;
        }
        
        private void OnDisable()
        {
            Pause.OnUnpause -= HandleUnpause;
        }
        
        /// <summary>
        /// When Pause.OnUnpause fires while time is stopped, this sets the time scale back to zero.
        /// </summary>
        private void HandleUnpause()
        {
            if (_isStopped)
                Time.timeScale = 0;
        }
        public void StopTime()
        {
            _isStopped = true;
            Time.timeScale = 0;
        }
        public void StartTime()
        {
            _isStopped = false;
            Time.timeScale = 1;
        }
    }
}
