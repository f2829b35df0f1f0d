/*
 * Holds a tool card's UI parts. Awake remembers the starting sprite, and banCard swaps in the
 * banned sprite and also overwrites initSprite so that later restores keep showing it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MiniGames.Kill
{
    public class KillToolCard : MonoBehaviour
    {
        public Image image;
        public int cardPosition;
        public Sprite initSprite, bannedSprite;
        public TextMeshProUGUI text;

        private void Awake() {
           initSprite = image.sprite;
        }

        public void banCard() {
            image.sprite = bannedSprite;
            initSprite = bannedSprite;
        }

    }
}
