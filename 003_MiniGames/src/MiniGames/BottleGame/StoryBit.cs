/*
 * One line of a story with a "number/outOf" label. A blank line becomes an empty spacer with no
 * label.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace MiniGames.BottleGame
{
	public class StoryBit : MonoBehaviour
	{
		public TextMeshProUGUI text;
		public TextMeshProUGUI numberText;
		
		public void Init(string text, int number, int outOf)
		{
			this.text.text = text.Trim();
			if (this.text.text != "")
			{
				numberText.text = $"{number}/{outOf}";
			}
			else
			{
				numberText.text = "";
				this.text.text = "\n";
			}
		}
		
	}
}
