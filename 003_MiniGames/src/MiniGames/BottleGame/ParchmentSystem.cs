/*
 * Singleton scrolling parchment that shows a bottle's story. Activate fills the title and one
 * StoryBit per line of the "Story" node, resets the scroll position, and plays a punch and overlay
 * fade. While isActive is true, Update scrolls with the left stick, allows overscrolling by
 * bufferSpace and then eases back. A or B closes the parchment through DeactivateCr. DeactivateCr
 * shrinks the parchment and only then hides the canvas and clears isActive, which Hand reads to
 * freeze itself and block new pokes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TMPro;
using Rewired;
using UnityEngine.UI;

namespace MiniGames.BottleGame
{
	public class ParchmentSystem : MonoBehaviour
	{
		public static ParchmentSystem instance;

		public float parchmentSpeed;
		public float parchmentTopSpeed;
		public float lerpToTopSpeed;
		public float bufferSpace;
		public float lerpToEndpoints;
		public float punchAmount;
		public float punchTime;
		public float overlayAlpha;
		
		[Header("Assets")] 
		public GameObject storyBitPrefab;
		
		[Header("References")] 
		public Canvas canvas;
		public Transform parchment;
		public TextMeshProUGUI title;
		public Transform storyContainer;
		public Image overlay;

		public bool isActive { get; private set; }
		
		
		private List<StoryBit> storyBits = new List<StoryBit>();
		private RectTransform _rootRectTransform;
		private RectTransform _parchmentRectTransform;
		private RectTransform _rectTransform;
		private float _minY;
		private float _maxY;
		private float _currentSpeed;
		private bool _wasJustActivated;
		private UiScaler _uiScaler;
		
		private void Awake()
		{
			instance = this;
			canvas.enabled = false;
			_parchmentRectTransform = parchment.GetComponent<RectTransform>();
			_rootRectTransform = transform.parent.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
			_rectTransform = GetComponent<RectTransform>();

			_minY = 0;

			_uiScaler = GetComponentInChildren<UiScaler>();

		}

		public void Activate(string nodeBase)
		{
			canvas.enabled = true;
			if (DialogueElk.instance.dialogueRunner.NodeExists(nodeBase + "Title"))
			{
				title.text = DialogueElk.instance.GetLineFromNodeName(nodeBase + "Title");
			}

			// Activate is called from the same A press that poked the bottle. This flag stops
			// Update from treating that press as a close request in the same frame.
			_wasJustActivated = true;
			Clear();

			// Without a "Story" node the text stays empty, which still produces one blank
			// StoryBit.
			var text = "";
			if (DialogueElk.instance.dialogueRunner.NodeExists(nodeBase + "Story"))
			{
				text = DialogueElk.instance.GetLineFromNodeName(nodeBase + "Story");
			}

			// Blank lines get a StoryBit but do not advance number. For example, "a\n\nb" gives
			// outOf 2 and bits (a,1/2), (blank), (b,2/2).
			var textItems = text.Split('\n');

			int outOf = 0;
			for (int i = 0; i < textItems.Length; i++)
			{
				if (textItems[i].Trim() != "")
				{
					outOf += 1;
				}
			}

			int number = 0;
			for(int i = 0; i < textItems.Length; i++)
			{
				if(textItems[i].Trim() != "") number++;
				var bitGO = Instantiate(storyBitPrefab, storyContainer);
				var bit = bitGO.GetComponent<StoryBit>();
				
				bit.Init(textItems[i], number, outOf);
				
				storyBits.Add(bit);
			}

			var pos = _parchmentRectTransform.anchoredPosition;
			pos.y = _minY;
			_parchmentRectTransform.anchoredPosition = pos;

			isActive = true;

			// Finishes any running tween first, so the punch starts from the scale set by UiScaler
			// and not from a half-shrunk one.
			parchment.transform.DOComplete();
			parchment.transform.DOPunchScale(_uiScaler.CurrentScaleVec3 * punchAmount, punchTime, 10, 1);

			overlay.DOKill();
			overlay.color = Color.clear;
			overlay.DOFade(overlayAlpha, punchTime);
			
			Audio.Event("bottlegame_take_bottle");
		}

		public void Deactivate()
		{
			StartCoroutine(DeactivateCr());
		}

		private IEnumerator DeactivateCr()
		{
			parchment.transform.DOKill();
			Audio.Event("bottlegame_place_bottle");
			overlay.DOKill();
			overlay.DOFade(0, punchTime);
			// The canvas stays visible until the shrink finishes. The scale is then restored so
			// the next Activate starts at full size.
			yield return parchment.transform.DOScale(Vector3.zero, punchTime).SetEase(Ease.InBack).WaitForCompletion();
			canvas.enabled = false;
			isActive = false;
			parchment.transform.localScale = _uiScaler.CurrentScaleVec3;
		}

		
		
		private void Update()
		{
			if (!isActive) return;
			
			// The scaled parchment height minus the viewport height gives the largest scroll
			// offset. This is negative when the parchment is shorter than the viewport.
			_maxY = _parchmentRectTransform.sizeDelta.y * _parchmentRectTransform.localScale.y - _rectTransform.sizeDelta.y;
			var verticalInput = ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL");
			// Strong deflection ramps the speed toward parchmentTopSpeed a fraction per frame.
			// Anything weaker resets it to parchmentSpeed at once.
			if (Mathf.Abs(verticalInput) > 0.8f)
			{
				_currentSpeed = Mathf.Lerp(_currentSpeed, parchmentTopSpeed, lerpToTopSpeed);
			}
			else
			{
				_currentSpeed = parchmentSpeed;
			}
			var pos = _parchmentRectTransform.anchoredPosition;
			pos.y += (Time.deltaTime * _currentSpeed * verticalInput);
			// While the stick is active the parchment may overscroll by bufferSpace. When it is
			// released, the parchment eases back toward the nearer endpoint.
			if (Mathf.Abs(verticalInput) > 0.1f)
			{
				pos.y = Mathf.Clamp(pos.y, _minY - bufferSpace, _maxY + bufferSpace);
			} 
			else if (pos.y > _maxY)
			{
				pos.y = Mathf.Lerp(pos.y, _maxY, lerpToEndpoints);
			}else if(pos.y < _minY)
			{
				pos.y = Mathf.Lerp(pos.y, _minY, lerpToEndpoints);
			}
			
			_parchmentRectTransform.anchoredPosition = pos;


			if (ReInput.players.GetPlayer(0).GetButtonDown("B") || ReInput.players.GetPlayer(0).GetButtonDown("A"))
			{
				if (!_wasJustActivated)
				{
					Deactivate();
				}
				
			}

			_wasJustActivated = false;
		}

		private void Clear()
		{
			for (int i = 0; i < storyBits.Count; i++)
			{
				Destroy(storyBits[i].gameObject);
			}

			storyBits.Clear();
		}
	}
}
