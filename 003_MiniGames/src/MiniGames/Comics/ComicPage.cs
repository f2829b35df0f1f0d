/*
 * Holds one comic page's settings and behaviour. Comic reads its transition colour, times and
 * curves when turning pages. Initialize plays the page's sound, dialogue and start reactors. Poke
 * gives an activatable page one extra beat before it lets the page turn.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace MiniGames.Comics
{
    
    public class ComicPage : MonoBehaviour
    {
        public string dialogueNode;
        public AnimationCurve transitionToFadeInCurve;
        public float transitionToFadeInTime;
        public AnimationCurve transitionToFadeOutCurve;
        public float transitionToFadeOutTime;
        public Color transitionToColor;
        public string audioEvent;
        public Reactor[] startReactors;
        
        [Header("Activatable")]
        public bool isActivatable;
        
        [ShowIf("isActivatable", true)]
        public string extraNode;
        [ShowIf("isActivatable", true)]
        public string extraAudioEvent;

        [ShowIf("isActivatable", true)]
        public Reactor[] reactors;
        
        private bool _isActivated;
        
        public void Initialize()
        {
            // An empty audioEvent or dialogueNode skips that step.
            if(audioEvent != "") Audio.Event(audioEvent);

            if (dialogueNode != "") DialogueElk.instance.dialogueRunner.StartDialogue(dialogueNode);
            foreach (var reactor in startReactors)
            {
                reactor.React("something");
            }
        }

        /// <summary>
        /// Returns whether Comic may turn the page. A non-activatable or already-activated page
        /// returns true; an activatable page's first poke fires its reactors, extra dialogue and
        /// sound and returns false, so it takes two presses.
        /// </summary>
        public virtual bool Poke()
        {
            if (!isActivatable) return true;
            if (_isActivated) return true;

            foreach (var reactor in reactors)
            {
                reactor.React("something");
            }
            
            DialogueElk.instance.dialogueRunner.StartDialogue(extraNode);
            Audio.Event(extraAudioEvent);

            _isActivated = true;
            return false;
        }
    }
}
