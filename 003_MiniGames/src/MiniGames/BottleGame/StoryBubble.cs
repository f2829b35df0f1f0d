/*
 * Floating title bubble shown while a bottle is highlighted. Select resets the scale, punches it,
 * sets the title when a "Title" node exists (otherwise the previous title stays), and enables the
 * canvas. Deselect only shrinks the bubble to zero scale and leaves the canvas enabled, which is
 * why Select resets the scale first.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

namespace MiniGames.BottleGame
{
	public class StoryBubble : MonoBehaviour
	{
		public TextMeshProUGUI title;


		private Canvas _canvas;
		
		
		private void Awake()
		{
			_canvas = GetComponent<Canvas>();
			_canvas.enabled = false;
		}

		public void Select(string nodeBase)
		{
			transform.DOKill();
			transform.localScale = Vector3.one;
			transform.DOPunchScale(Vector3.one * 0.05f, 0.2f, 10, 1);
			if (DialogueElk.instance.dialogueRunner.NodeExists(nodeBase + "Title"))
			{
				title.text = DialogueElk.instance.GetLineFromNodeName(nodeBase + "Title");
			}
			_canvas.enabled = true;
		}

		public void Deselect()
		{
			transform.DOKill();
			transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).WaitForCompletion();
		}
	}
}
