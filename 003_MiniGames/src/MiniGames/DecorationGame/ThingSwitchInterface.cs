/*
 * Option menu for one decoration slot. TurnOn pops the menu in, dims the underlay, takes the
 * NoMove lock and highlights the current option. Update cycles through options with horizontal
 * input, wrapping at both ends, and A picks one. Choose submits the item, stores the index in
 * ThingSwitcher under thingSwitcherName, starts that option's dialogue and calls TurnOff. TurnOff
 * hides the menu, releases the lock and sets hasChosen, which ThingSwitcherI waits on.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGames.DecorationGame
{
    public class ThingSwitchInterface : MonoBehaviour
    {
        /// <summary>
        /// Never reset once true.
        /// </summary>
        public bool hasChosen { get; private set; }
        
        /// <summary>
        /// Kept between openings, so the menu reopens on the last selected option.
        /// </summary>
        public int currentDecorationThingIndex { get; private set; }
        public string thingSwitcherName;

        /// <summary>
        /// Indexed by option index, so it needs one entry per decorationThings entry.
        /// </summary>
        public string[] chosenDialogue;
        public DecorationThing[] decorationThings;
        
        [Header("References")]
        public Image underlay;
        public GameObject interfaceObject;
        
        private bool _isOn;
        /// <summary>
        /// Makes Update skip one frame after TurnOn, so a press still registered in the opening
        /// frame is not read as input.
        /// </summary>
        private bool _isFirstFrame;

        private void Awake()
        {
            interfaceObject.SetActive(false);
        }

        public void TurnOn()
        {
            interfaceObject.SetActive(true);
            // Starts at 0.8 scale and springs to 1 over 0.2 s.
            interfaceObject.transform.localScale = Vector3.one * 0.8f;
            interfaceObject.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack);
            underlay.DOFade(0.5f, 0.2f);
            
            LockManager.SetLock(this, LockManager.LockType.NoMove);

            foreach (var t in decorationThings)
            {
                t.DeSelect();
            }
            
            decorationThings[currentDecorationThingIndex].Select();
            
            _isFirstFrame = true;
            
            _isOn = true;
        }

        private void TurnOff()
        {
            // Deactivated only after the scale-down finishes, so the closing animation stays
            // visible.
            interfaceObject.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).OnComplete(() => interfaceObject.SetActive(false));;
            underlay.DOFade(0, 0.2f);
            
            LockManager.Unlock(this);

            hasChosen = true;
            
            _isOn = false;
        }

        public void Choose(int thingSwitcherIndex)
        {
            decorationThings[currentDecorationThingIndex].Submit();
            
            ThingSwitcher.SetThingIndex(thingSwitcherName, thingSwitcherIndex);
            DialogueElk.instance.dialogueRunner.StartDialogue(chosenDialogue[thingSwitcherIndex]);
            
            TurnOff();
        }
        
        private void Update()
        {
            // While paused, nothing runs, including clearing _isFirstFrame.
            if(Pause.instance.isPaused) return;
            
            if(!_isOn) return;

            if (_isFirstFrame)
            {
                _isFirstFrame = false;
                return;
            }
            
            if (ReInput.players.GetPlayer(0).GetButtonDown("HorizontalL"))
            {
                Debug.Log("Button Right!");

                decorationThings[currentDecorationThingIndex].DeSelect();

                // Wraps forward: with 3 options, index 2 goes to 0.
                currentDecorationThingIndex = (currentDecorationThingIndex + 1)%decorationThings.Length;

                decorationThings[currentDecorationThingIndex].Select();
                decorationThings[currentDecorationThingIndex].Move("Right");
                // Returning after a move means an A press in the same frame is not read.
                return;
                
            } else if (ReInput.players.GetPlayer(0).GetNegativeButtonDown("HorizontalL"))
            {
                Debug.Log("Button Left!");
                
                decorationThings[currentDecorationThingIndex].DeSelect();
                
                currentDecorationThingIndex--;
                // Wraps backward: 0 goes to Length - 1.
                if (currentDecorationThingIndex < 0) currentDecorationThingIndex = decorationThings.Length - 1;
                
                decorationThings[currentDecorationThingIndex].Select();
                decorationThings[currentDecorationThingIndex].Move("Left");
                return;
            }
            
            if (ReInput.players.GetPlayer(0).GetButtonDown("A"))
            {
                Debug.Log($"Button Select!");

                Choose(currentDecorationThingIndex);
            }
        }
    }
}
