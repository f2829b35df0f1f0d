/*
 * Drives a full-screen fade on the Image of its own object, reached through the static instance
 * set in OnEnable. Each call kills the running fade first, so the new fade replaces it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace MiniGames.Kill
{
	public class KillFader : MonoBehaviour
	{

		public static KillFader instance;

		public Image fader;

		void OnEnable()
		{
			instance = this;
			fader = GetComponent<Image>();
		}

		public void SceneChangeFade(float fadeTime)
		{
			DOTween.Kill(fader);
			fader.DOFade(1, fadeTime);
		}

		public void FadeOut(float fadeTime)
		{
			DOTween.Kill(fader);
			fader.DOFade(1, fadeTime).SetEase(Ease.InCubic);
		}

		public void FadeIn(float fadeTime)
		{
			DOTween.Kill(fader);
			fader.DOFade(0, fadeTime);
		}
	}
}
