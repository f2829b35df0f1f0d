/*
 * Drives the spoken lines of the card game through the dialogue runner, as coroutines a caller can
 * yield on. Instructions steps through six rule nodes and advances only when Rewired player 0
 * presses A. The win and loss routines instead advance the dialogue UI after fixed waits. Node
 * names for a seat are built by appending an entry of players to a prefix, so a node must exist
 * for every name in that array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Stack
{
    public class StackDialogue : MonoBehaviour
    {

        /// <summary>
        /// Indexed by player number, and each entry becomes the suffix of a node name.
        /// </summary>
        public string[] players;


        public IEnumerator Instructions()
        {
            DialogueElk.instance.dialogueRunner.StartDialogue("GelkStackRules0");
            // The first rule has no pause before the wait for A.
            yield return new WaitUntil(() => Rewired.ReInput.players.GetPlayer(0).GetButtonDown("A"));

            DialogueElk.instance.dialogueRunner.StartDialogue("GelkStackRules1");
            // While the 0.5 s pause runs, A is not checked, so the press that opened this node
            // cannot also pass the next check.
            yield return new WaitForSeconds(0.5f);

            yield return new WaitUntil(() => Rewired.ReInput.players.GetPlayer(0).GetButtonDown("A"));

            DialogueElk.instance.dialogueRunner.StartDialogue("GelkStackRules2");
            yield return new WaitForSeconds(0.5f);

            yield return new WaitUntil(() => Rewired.ReInput.players.GetPlayer(0).GetButtonDown("A"));

            DialogueElk.instance.dialogueRunner.StartDialogue("GelkStackRules3");
            yield return new WaitForSeconds(0.5f);

            yield return new WaitUntil(() => Rewired.ReInput.players.GetPlayer(0).GetButtonDown("A"));

            DialogueElk.instance.dialogueRunner.StartDialogue("GelkStackRules4");
            yield return new WaitForSeconds(0.5f);

            yield return new WaitUntil(() => Rewired.ReInput.players.GetPlayer(0).GetButtonDown("A"));

            DialogueElk.instance.dialogueRunner.StartDialogue("GelkStackRules5");
            yield return new WaitForSeconds(0.5f);

            yield return new WaitUntil(() => Rewired.ReInput.players.GetPlayer(0).GetButtonDown("A"));
            // After the last node, one more press closes it through the UI's Next.
            DialogueUIElk.instance.Next();
        }


        /// <summary>
        /// playerNumber must be a valid index into players: with players[1] set to X, the node is
        /// LostLife_X. The line is dismissed after 2 s.
        /// </summary>
        public IEnumerator LostLife(int playerNumber) {


            DialogueElk.instance.dialogueRunner.StartDialogue("LostLife_" + players[playerNumber]);

            yield return new WaitForSeconds(2f);
            DialogueUIElk.instance.Next();
        }
        public IEnumerator LostGame(int playerNumber)
        {


            DialogueElk.instance.dialogueRunner.StartDialogue("LostGame_" + players[playerNumber]);



            // Two timed Next calls 2.5 s apart step through this node, and a short pause follows
            // before the caller resumes.
            yield return new WaitForSeconds(2.5f);
            DialogueUIElk.instance.Next();
            yield return new WaitForSeconds(2.5f);
            DialogueUIElk.instance.Next();
            yield return new WaitForSeconds(0.5f);

        }

        public IEnumerator FriggLostGame() {
            DialogueElk.instance.dialogueRunner.StartDialogue("LostGame_Frigg");

            yield return new WaitForSeconds(1f);
            DialogueUIElk.instance.Next();
            yield return new WaitForSeconds(2.5f);
            DialogueUIElk.instance.Next();
        }
        public IEnumerator FriggWonGame() {

            DialogueElk.instance.dialogueRunner.StartDialogue("WonGame_Frigg");

            yield return new WaitForSeconds(3f);
            DialogueUIElk.instance.Next();
            yield return new WaitForSeconds(3f);
            DialogueUIElk.instance.Next();
        }

        /// <summary>
        /// The suffix is passed in directly rather than looked up in players.
        /// </summary>
        public IEnumerator WonGame(string name)
        {

            DialogueElk.instance.dialogueRunner.StartDialogue("WonGame_" + name);

            yield return new WaitForSeconds(3f);
            DialogueUIElk.instance.Next();
            yield return new WaitForSeconds(0.2f);
        }
    }
}
