/*
 * Polls one Rewired button each frame and, on a press, sends its fixed option number to the
 * dialogue UI as the player's choice.
 */
using UnityEngine;

namespace Elk
{
    public class OptionButton : MonoBehaviour
    {
        public string rewiredButton;
        public int optionNum;

        void Update()
        {
            if( Rewired.ReInput.players.GetPlayer( 0 ).GetButtonDown( rewiredButton ) )
            {
                DialogueUIElk.instance.SetOption( optionNum );
            }
        }
    }
}
