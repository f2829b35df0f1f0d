/*
 * Runs the kill scene from start to end. The comic plays until its runner sets comicDone. The
 * scene then fades through the fader, swaps in the game objects and starts the "ChooseIdea"
 * dialogue. Once the controls report executing, final plays a closing zoom, and the scene ends on
 * the "klumben_end_note" cue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using DG.Tweening;

namespace MiniGames.Kill
{
	public class KillKlumben : SceneRunner
	{
		public KillComicRunner comic;
		public KillControls controls;

		public GameObject comicBubble;
		public GameObject gameBubble;
        public GameObject game;
        public GameObject gameCanvas;

		[Header("Final zoom")]
		public RectTransform conversationTransform;
		public RectTransform selectionWheelTransform;
		public RectTransform center;
		public CinemachineVirtualCamera gameCamera;
		public Transform background;
		private Tween t;

		IEnumerator Start()
		{
			comicBubble.SetActive(true);
			gameBubble.SetActive(false);

			// Waits for the snapshot load to finish before reading its load type. Only an initial
			// load starts the looping music here.
			yield return new WaitUntil(() => SnapshotManager.isWorking == false);

			if (SnapshotManager.instance.currentLoadType == LoadCondition.InitialLoad)
			{
				Audio.EventCallback("kill_klumb_preloop_and_loop_freshload");
			}

			yield return new WaitUntil(() => comic.comicDone == true);

			comicBubble.SetActive(false);
			gameBubble.SetActive(true);
			// Fades to full over one second. Then, in one frame, the fade back starts while the
			// comic is switched off and the game switched on.
			KillFader.instance.SceneChangeFade(1f);
			yield return new WaitForSeconds(1);
			KillFader.instance.FadeIn(1);
			comic.gameObject.SetActive(false);

			game.SetActive(true);
			gameCanvas.SetActive(true);

			DialogueElk.instance.dialogueRunner.StartDialogue("ChooseIdea");

			yield return new WaitUntil(() => controls.executing == true);

			yield return StartCoroutine(final());

			yield return new WaitUntil(() => Audio.latestCustomCue == "klumben_end_note");

			EndScene();
		}

		IEnumerator final()
		{
			// Which ending plays depends on whether the tool selector recorded a refusal. Both
			// branches run the same zoom and differ only in audio event and fade timing.
			if (controls.toolSelector.refused) //NEGATIVE END
			{
				Audio.Event("kill_klumb_refuse_end");
				Vector3 direction;
				Vector3 direction2;

				// Each panel's offset from center, times 10, is its target position, so both fly
				// outward over 15 seconds. For example, with center at the origin, a wheel at
				// (1,0,0) ends at (10,0,0).
				direction = selectionWheelTransform.position - center.position;
				direction2 = conversationTransform.position - center.position;

				selectionWheelTransform.DOMove(direction * 10, 15).SetEase(Ease.InCirc);
				conversationTransform.DOMove(direction2 * 10, 15).SetEase(Ease.InCirc);

				var s = gameCamera.m_Lens.OrthographicSize;

				// Tweens the camera's orthographic size to 90% of its value over 14 seconds. For
				// example, a size of 5 ends at 4.5.
				t = DOTween.To(() => gameCamera.m_Lens.OrthographicSize, x => gameCamera.m_Lens.OrthographicSize = x, s * 0.9f, 14);

				background.DOScale(0.95f, 12);

                // Five seconds in, with the zoom still running, the current tool's Kill(7) starts.
                yield return new WaitForSeconds(15 - 10);
				controls.currentTool.Kill(7);

				// This ending fades out in one second and returns at once, leaving Start's
				// end-note wait to hold the scene.
				KillFader.instance.FadeOut(1);
				yield return new WaitForSeconds(0);
			}
			else //POSITIVE END
			{
				Audio.Event("kill_klumb_end");
				Vector3 direction;
				Vector3 direction2;

				direction = selectionWheelTransform.position - center.position;
				direction2 = conversationTransform.position - center.position;

				selectionWheelTransform.DOMove(direction * 10, 15).SetEase(Ease.InCirc);
				conversationTransform.DOMove(direction2 * 10, 15).SetEase(Ease.InCirc);

				var s = gameCamera.m_Lens.OrthographicSize;

				t = DOTween.To(() => gameCamera.m_Lens.OrthographicSize, x => gameCamera.m_Lens.OrthographicSize = x, s * 0.9f, 14);

				background.DOScale(0.95f, 12);

                yield return new WaitForSeconds(15 - 10);
				controls.currentTool.Kill(7);

				// This ending fades out over 7 seconds and waits 7 seconds before returning.
				KillFader.instance.FadeOut(7);
				yield return new WaitForSeconds(15 - 8);
			}
		}
	}
}
