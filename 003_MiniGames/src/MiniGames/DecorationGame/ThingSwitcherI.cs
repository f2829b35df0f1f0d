/*
 * Interactable that opens its ThingSwitchInterface. Once the menu reports a choice, it marks
 * itself used and removes its highlight and collider components. DecorationGame waits on beenUsed.
 */
using System.Collections;
using UnityEngine;

namespace MiniGames.DecorationGame
{
    public class ThingSwitcherI : MonoBehaviour, IInteractable
    {
        public string thingSwitcherDataName;

        [Header("References")] 
        public LookAt lookAt;
        public ThingSwitchInterface thingSwitcherInterface;
        public SpriteRenderer highlight;
        public Collider2D yarnCollider;
        
        
        private bool _beenUsed;
        public bool beenUsed => _beenUsed;

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// Always true; repeat interactions after use are turned away in Interact.
        /// </summary>
        public bool GetIsInteractable()
        {
            return true;
        }

        public LookAt GetLookAt()
        {
            return lookAt;
        }

        public IInteractable Interact(DialogueAgent initiatingAgent)
        {
            if (_beenUsed) return this;
            
            thingSwitcherInterface.TurnOn();
            
            StartCoroutine(FinishInteraction());
            
            return this;
        }
        
        private IEnumerator FinishInteraction()
        {
            yield return new WaitUntil(() => thingSwitcherInterface.hasChosen);
            _beenUsed = true;
            // Destroys the SpriteRenderer and Collider2D components, not their GameObjects.
            Destroy(highlight);
            Destroy(yarnCollider);
        }
    }
}
