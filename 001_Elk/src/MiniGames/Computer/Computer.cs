/*
 * Holds a player-control lock from Start while this computer screen is up. A B press shrinks oS
 * vertically, waits, then unloads the Computer scene; disabling releases the lock and starts the
 * closing dialogue.
 */
using System.Collections;
using DG.Tweening;
using Rewired;
using UnityEngine;

namespace MiniGames.Computer
{
	public class Computer : MonoBehaviour 
	{
		public Transform oS;

		private bool _isShuttingDown;

		private void Start()
		{
			LockManager.SetLock(this, LockManager.LockType.playerControl);
		}

		private void OnDisable()
		{
			LockManager.Unlock(this);
			DialogueElk.instance.dialogueRunner.StartDialogue("Home Friggbook End");
		}

		void Update()
		{
			if (ReInput.players.GetPlayer(0).GetButtonDown("B") && !_isShuttingDown)
			{
				StartCoroutine(this.ShutdownCr());
			}
		}

		private IEnumerator ShutdownCr()
		{
			// Set first so further B presses during the animation start no second shutdown.
			this._isShuttingDown = true;
			yield return this.oS.DOScaleY(0f, 0.2f).SetEase(Ease.InExpo).WaitForCompletion();
			// Scaled-time wait, so it stalls while Time.timeScale is 0.
			yield return new WaitForSeconds(0.2f);
			MySceneManager.instance.UnloadScene("Computer");
		}
	}
}
