/*
 * Swaps one object between its normal sprite and a shadow object, and toggles a set of extra
 * objects to match.
 */
using UnityEngine;

namespace MiniGame.FrozenObvalor
{
    public class ShadowToggler : MonoBehaviour
    {
        public bool isShadow { get; private set; }
        public SpriteRenderer normalSpriteRenderer;
        public GameObject shadowObject;
        public GameObject[] disableOnShadow;
        
        public void SetShadow(bool setShadow)
        {
            isShadow = setShadow;
            shadowObject.SetActive(isShadow);
            normalSpriteRenderer.enabled = !isShadow;
            
            // Each object in disableOnShadow is active exactly when the normal sprite is shown.
            foreach (var o in disableOnShadow)
            {
                o.SetActive(!setShadow);
            }
        }
    }
}
