/*
 * Shows short splash texts for drink calls and round titles by setting the animator's "splash"
 * flag and filling in the line from the dialogue node of that name. The coroutine forms clear the
 * splash on their own after 0.5 s, or 2 s for rounds, while Round leaves it up until Clear is
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace MiniGames.Drinking {

public class DrinkingDrink : MonoBehaviour {
	public string slowDrink;
	public string drink;
	public string[] rounds;

	Animator _animator;
	TextMeshPro _text;

	private void Awake() {
		_animator = GetComponentInChildren<Animator>();
		_text = GetComponentInChildren<TextMeshPro>();
	}

	public IEnumerator DRINK() {
		Splash(drink);
		yield return new WaitForSeconds(0.5f);
		Clear();
	}

	public IEnumerator SLOWDRINK() {
		Splash(slowDrink);
		yield return new WaitForSeconds(0.5f);
		Clear();
	}

	public IEnumerator ROUND(int roundNum) {
		Splash(rounds[roundNum]);
		yield return new WaitForSeconds(2);
		Clear();
	}

	public void Round(int roundNum) {
		Splash(rounds[roundNum]);
	}

	public void Splash(string text) {
		_animator.SetBool("splash", true);
		// If no node has this name, the old text stays on screen even though the splash still
		// plays.
		if(DialogueElk.instance.dialogueRunner.NodeExists(text)) {
			_text.text = DialogueElk.instance.GetLineFromNodeName(text);
		}
	}

	public void Clear() {
		_animator.SetBool("splash", false);
	}
}


}
