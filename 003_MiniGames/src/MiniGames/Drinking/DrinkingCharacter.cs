/*
 * Drives one card-holding character in the drinking mini-game by attaching to an NPC found by name
 * in Start, lowering its speech bubble and restoring it in OnDestroy. RevealCard shows one card,
 * plays the matching pose and slides the card outward. Reset stops running coroutines, returns the
 * pose to rest, then waits for the next controller beat before hiding the card. Dance, LookSad and
 * Stop only change expression, pose and animation speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Drinking {
	public abstract class DrinkingCharacter : MonoBehaviour {
		
		[Header("Properties")]
		public string characterName;
		public float cardRevealTime;
		public Ease cardRevealEase;
		public float hideCardTime;
		public Ease hideCardEase;
		public bool doHoldCard = false;

		[Header("Assets")]
		public DrinkingCard[] cardPrefabs;

		[Header("References")]
		public DrinkingCard[] cards;

		public DrinkingCard revealedCard { get; protected set; }
		public int revealedCardNum { get; protected set; }

		protected NpcCharacter _character;

		private Vector3 _defaultSpeechBubbleAnchor;

		/// <summary>
		/// The directions and rotations arrays share an index: 0 down with 180°, 1 right with -90°,
		/// 2 left with 90°, 3 up with 0°.
		/// </summary>
		protected Vector2[] directions = { new Vector2(0,-1), new Vector2(1,0), new Vector2(-1,0), new Vector2(0,1) };
		protected Quaternion[] rotations = { Quaternion.AngleAxis(180, Vector3.forward), Quaternion.AngleAxis(-90, Vector3.forward), Quaternion.AngleAxis(90, Vector3.forward), Quaternion.AngleAxis(0, Vector3.forward) };

		/// <summary>
		/// Every card starts hidden, and RevealCard later shows just the chosen one.
		/// </summary>
		private void Awake() {
			foreach (var e in cards)
				e.gameObject.SetActive(false);
		}

		private void Start() {
			_character = NpcCharacter.GetNpcCharacter(characterName);
			_defaultSpeechBubbleAnchor = _character.dialogueAgent.speechBubbleAnchor.transform.localPosition;
			// Lowers the bubble 0.3 units for the game, and OnDestroy puts back the position saved
			// here.
			_character.dialogueAgent.speechBubbleAnchor.transform.localPosition -= new Vector3(0, 0.3f, 0);
		}

		/// <summary>
		/// Stores the revealed card and its index, which Reset and subclasses read later.
		/// </summary>
		protected virtual IEnumerator RevealCard(int cardNum, int directionNum, Ease ease, float time) {
			revealedCard = cards[cardNum];
			cards[cardNum].gameObject.SetActive(true);
			revealedCardNum = cardNum;

			// Pose values 1 to 4 map to direction indices 0 to 3, and 0 is the rest pose.
			_character.SetAnimationInt("DrinkingGame", directionNum+1);
			if(doHoldCard) _character.HoldPrefabL(cardPrefabs[cardNum].gameObject);

			// The card starts one unit out along its direction and tweens to 1.25 units, e.g.
			// index 1 goes from (1,0) to (1.25,0).
			revealedCard.transform.localPosition = directions[directionNum];
			revealedCard.Init(rotations[directionNum]);
			
			yield return revealedCard.transform.DOLocalMove(directions[directionNum]*1.25f, time).SetEase(ease).WaitForCompletion();
		}

		/// <summary>
		/// Stopping first cancels any reveal or reset still running, so two of them never drive the
		/// pose at once.
		/// </summary>
		public Coroutine Reset(float animationSpeed) {
			StopAllCoroutines();
			return StartCoroutine(ResetCr(animationSpeed));
		}
		protected virtual IEnumerator ResetCr(float animationSpeed) {
			// The card is captured and the field cleared before any yield, so a new reveal can set
			// revealedCard while this coroutine still hides the old card.
			var card = revealedCard;
			revealedCard = null;
			_character.SetAnimationInt("DrinkingGame", 0);
			_character.PutAwayL();
			_character.SetAnimationSpeed(animationSpeed);

			// The delay scales with speed, e.g. 0.4 s at speed 1 and 0.2 s at speed 2.
			yield return new WaitForSeconds(0.4f/animationSpeed);
			
			var isReady = false;
			// The handler is a one-shot. It removes itself at the first beat, so it does not pile
			// up on the static event even when a reset stops this coroutine while it waits.
			System.Action onBeat = null;
			onBeat = delegate { isReady = true; DrinkingGameController.OnBeat -= onBeat; };
			DrinkingGameController.OnBeat += onBeat;
			yield return new WaitUntil(()=>isReady);

			// Pose 5 is set only after the beat arrives.
			_character.SetAnimationInt("DrinkingGame", 5);
			if(card) {
				card.gameObject.SetActive(false);
				card.transform.DOLocalMove(Vector2.zero, hideCardTime).SetEase(hideCardEase);
			}
		}

		public IEnumerator Dance(float duration) {
			_character.SetExpression(":D");
			yield return new WaitForSeconds(duration);
			_character.SetExpression(":)");
		}

		public IEnumerator LookSad() {
			_character.SetExpression(":(");
			yield return new WaitForSeconds(1.5f);
			_character.SetExpression(":)");
		}

		public void Stop() {
			StopAllCoroutines();
			_character.SetAnimationInt("DrinkingGame", 0);
			_character.SetAnimationSpeed(1);
		}
		
		private void OnDestroy() {
			_character.dialogueAgent.speechBubbleAnchor.transform.localPosition = _defaultSpeechBubbleAnchor;
		}
	}
}
