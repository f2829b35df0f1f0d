/*
 * Runs the room-decorating sequence. All four highlights stay hidden until the Yarn command
 * StartDecorating. The sims highlight is then shown alone, and the other three appear once it has
 * been used. After all three are used, a 1 s pause and a clear NoMove lock, EndScene starts the
 * follow-up dialogue, sets the next destination and makes the home door interactable.
 */
using System.Collections;
using UnityEngine;

namespace MiniGames.DecorationGame
{
    public class DecorationGame : SceneRunner
    {
        public ThingSwitcherI simsHighlight;
        public ThingSwitcherI deskHighlight;
        public ThingSwitcherI drawerHightlight;
        public ThingSwitcherI bedWallHightlight;

        public WorldMapPositionSO gotoAfterGame;
        
        /// <summary>
        /// Empty overrides keep the SceneRunner versions of OnEnable and OnDisable from running.
        /// </summary>
        protected override void OnEnable()
        {
        }

        protected override void OnDisable()
        {
        }

        private bool _isStarted;
        [Yarn.Unity.YarnCommand("StartDecorating")]
        public void StartDecorating()
        {
            _isStarted = true;
        }
        
        private IEnumerator Start()
        {
            simsHighlight.gameObject.SetActive(false);
            deskHighlight.gameObject.SetActive(false);
            drawerHightlight.gameObject.SetActive(false);
            bedWallHightlight.gameObject.SetActive(false);
            
            yield return new WaitUntil(() => _isStarted); //Start decorating through Yarn

            simsHighlight.gameObject.SetActive(true);
            yield return new WaitUntil(() => simsHighlight.beenUsed);
            deskHighlight.gameObject.SetActive(true);
            drawerHightlight.gameObject.SetActive(true);
            bedWallHightlight.gameObject.SetActive(true);

            // Each flag stays true once set, so the player may use these three in any order.
            yield return new WaitUntil(() => deskHighlight.beenUsed);
            yield return new WaitUntil(() => drawerHightlight.beenUsed);
            yield return new WaitUntil(() => bedWallHightlight.beenUsed);

            yield return new WaitForSeconds(1);

            // Waits for any NoMove lock to clear, such as the one ThingSwitchInterface holds while
            // its menu is open.
            yield return new WaitWhile(() => LockManager.CheckLock(LockManager.LockType.NoMove));
            EndScene();
        }
        
        /// <summary>
        /// Replaces the base EndScene without calling it.
        /// </summary>
        protected override void EndScene()
        {
            DialogueElk.instance.dialogueRunner.StartDialogue("AfterDecorate");
            GotoManager.instance.SetGoto(gotoAfterGame);
            // Needs an active object named HomeDoorInside with a SimpleI component.
            GameObject.Find("HomeDoorInside").GetComponent<SimpleI>().interactable = true;
        }
    }
}
