/*
 * Runs the game master, who picks a card and a direction, may feint toward wrong directions first,
 * then reveals the card through the base class. Two grab bags provide the card index, the
 * direction and the optional card spin. LateUpdate keeps this object on the NPC's face, while
 * WaitInAnticipation wobbles it until a reveal sets the rotation back to zero. BlinkFail flashes
 * the card that was revealed last, so it has to come after a reveal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


namespace MiniGames.Drinking {

public class DrinkingGameMaster : DrinkingCharacter {
	public float blinkTime = 0.1f;

	private GrabBag grabBagCard4 = new GrabBag(4);
	private GrabBag grabBagCard5 = new GrabBag(5);

	public enum FeintType {
		noFeint,
		classicFeint,
		doubleFeint,
	}

	private void LateUpdate() {
		// This runs in LateUpdate, after the animation has moved the face for the frame.
		transform.position = _character.face.transform.position;
	}

	public IEnumerator WaitInAnticipation(float waitTime = 2) {
		var t = 0f;
		while(t < waitTime) {
			// The wobble is sin(t*6)*5, so it swings ±5° with a period of about 1.05 s.
			transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(t*6)*5);
			yield return null;
			t += Time.deltaTime;
		}
	}

	public Coroutine RevealRandomCard(bool canTrick = false, FeintType doFeint = FeintType.noFeint, bool allowCard5 = false, bool trickyEyes = false, bool wrongFeintCard = false, bool doRotate = false, float animationSpeed = 1) {
		return StartCoroutine(RevealRandomCardCr(canTrick, doFeint, allowCard5, trickyEyes, wrongFeintCard, doRotate, animationSpeed));
	}
	private IEnumerator RevealRandomCardCr(bool canTrick = false, FeintType doFeint = FeintType.noFeint, bool allowCard5 = false, bool trickyEyes = false, bool wrongFeintCard = false, bool doRotate = false, float animationSpeed = 1) {
		transform.localEulerAngles = Vector3.zero;
		_character.SetAnimationSpeed(animationSpeed);

		var cardNum = allowCard5 ? grabBagCard5.Grab() : grabBagCard4.Grab();
		// Without trickery, cards 0 to 3 reveal in their own direction. Card 4 always takes a
		// drawn direction.
		var directionNum = cardNum < 4 ? (canTrick ? grabBagCard4.Grab() : cardNum) : grabBagCard4.Grab();

		DoEyes(directionNum, trickyEyes);
		int feintDirection;
		switch(doFeint) {
			case FeintType.classicFeint:
				// The draw gives 0 to 2 and is bumped up by one if it hits the real direction, so
				// a feint never points there. For example, real 2 and draw 2 give 3.
				feintDirection = Random.Range(0, 3);
				if(feintDirection == directionNum) feintDirection += 1;
				var cardNum2 = wrongFeintCard ? Random.Range(0, allowCard5 ? 5 : 4) : cardNum;
				DoEyes(feintDirection , trickyEyes);
				_character.SetAnimationInt("DrinkingGame", feintDirection+1);
				yield return new WaitForSeconds(0.4f);
				_character.SetAnimationInt("DrinkingGame", 0);
				yield return new WaitForSeconds(0.2f);
				break; 
			case FeintType.doubleFeint:
				var firstFeintDirection = Random.Range(0, 3);
				if(firstFeintDirection == directionNum) firstFeintDirection += 1;
				var cardNum3 = wrongFeintCard ? Random.Range(0, allowCard5 ? 5 : 4) : cardNum;
				DoEyes(firstFeintDirection , trickyEyes);
				_character.SetAnimationInt("DrinkingGame", firstFeintDirection+1);
				yield return new WaitForSeconds(0.4f);
				_character.SetAnimationInt("DrinkingGame", 0);
				yield return new WaitForSeconds(0.2f);
				
				// The second feint is drawn on its own and may repeat the first direction.
				feintDirection = Random.Range(0, 3);
				if(feintDirection == directionNum) feintDirection += 1;
				var cardNum4 = wrongFeintCard ? Random.Range(0, allowCard5 ? 5 : 4) : cardNum;
				DoEyes(feintDirection , trickyEyes);
				_character.SetAnimationInt("DrinkingGame", feintDirection+1);
				yield return new WaitForSeconds(0.4f);
				_character.SetAnimationInt("DrinkingGame", 0);
				yield return new WaitForSeconds(0.2f);
				break;
			case FeintType.noFeint:
			default:
				break;
		}

		// A drawn value of 2, for example, spins the card 180°.
		cards[cardNum].transform.localEulerAngles = new Vector3(0,0,doRotate ? grabBagCard4.Grab()*90: 0);
		yield return RevealCard(cardNum, directionNum, cardRevealEase, cardRevealTime);
		// Waits after the reveal before the master looks away, e.g. 0.45 s at speed 1.
		yield return new WaitForSeconds(0.45f/animationSpeed);
		_character.Look("Frigg");
	}
	private void DoEyes(int direction, bool doTrickyEyes) {
		// Tricky eyes look at a random one of the four targets, whatever the real direction is.
		if(doTrickyEyes)
			_character.Look("Drinking"+characterName+"Look"+ Random.Range(0,4));
		else
			_character.Look("Drinking"+characterName+"Look"+ direction);
	}

	public Coroutine BlinkFail() {
		return StartCoroutine(BlinkFailCr());
	}
	private IEnumerator BlinkFailCr() {
		revealedCard.transform.DORotate(Vector3.zero, 0.5f);
		// Over the same 0.5 s the card turns upright and the bubble's target angle removes the
		// card's rotation.
		revealedCard.bubbleTransform.DORotate(revealedCard.bubbleTransform.eulerAngles-revealedCard.transform.eulerAngles, 0.5f);
		// The card is shown and hidden three times and ends visible, taking 6 × blinkTime, so 0.6
		// s by default.
		revealedCard.gameObject.SetActive(false);
		yield return new WaitForSeconds(blinkTime);
		revealedCard.gameObject.SetActive(true);
		yield return new WaitForSeconds(blinkTime);
		revealedCard.gameObject.SetActive(false);
		yield return new WaitForSeconds(blinkTime);
		revealedCard.gameObject.SetActive(true);
		yield return new WaitForSeconds(blinkTime);
		revealedCard.gameObject.SetActive(false);
		yield return new WaitForSeconds(blinkTime);
		revealedCard.gameObject.SetActive(true);
		yield return new WaitForSeconds(blinkTime);
	}
}


}
