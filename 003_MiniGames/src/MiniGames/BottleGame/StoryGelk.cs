/*
 * Swaps the gelk between screaming and normal sprites as it is poked and released, plays a
 * matching audio event for each, and calls the bottle game's PublicEnd on every release;
 * highlighting scales it up by a tenth with a hover sound.
 */
using UnityEngine;

namespace MiniGames.BottleGame
{
    public class StoryGelk : StoryPokable
    {
        public Sprite normalGelk;
        public Sprite screamingGelk;
        public BottleGame bottleGame;

        SpriteRenderer _spriteRenderer;
        int _plopCounter = 0;

        void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public override void Poke()
        {
            _spriteRenderer.sprite = screamingGelk;
            Audio.Event("bottlegame_gelk_press");
        }

        public override void UnPoke()
        {
            _plopCounter++;
            _spriteRenderer.sprite = normalGelk;
            // Every fifteenth release (counts 15, 30, 45…) plays the surprise sound instead of the
            // usual release sound.
            if (_plopCounter % 15 == 0)
            {
                Audio.Event("bottlegame_gelk_surprise_sound");
            }
            else
            {
                Audio.Event("bottlegame_gelk_release");
            }
            bottleGame.PublicEnd();
        }

        public override void Highlight()
        {
            transform.localScale = Vector3.one * 1.1f;
            Audio.Event("bottlegame_gelk_hover");
        }

        public override void DeHighlight()
        {
            transform.localScale = Vector3.one;
        }
    }
}
