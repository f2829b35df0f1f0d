/*
 * Shows a squeezed or relaxed seal sprite with a matching sound. When squeezed after SquirrelScale
 * or SquirrelTrapGame has set activated, it reports the win by setting sealSquozed on the game.
 */
using UnityEngine;

namespace MiniGames.Squirrel
{
    public class SquirrelSeal : MonoBehaviour
    {
        public SquirrelTrapGame squirrelGame;
        public SpriteRenderer sealSprite;
        public Sprite[] sprites;

        public bool activated;

        public void Squeeze()
        {
            Poke();
            if(activated)
            //player win
                squirrelGame.sealSquozed = true;
        }

        public void Poke()
        {
            sealSprite.sprite = sprites[1];
            Audio.Event("sq_game_seal_squeeze");
        }

        public void UnPoke()
        {
            sealSprite.sprite = sprites[0];
            Audio.Event("sq_game_seal_release");
        }
    }
}
