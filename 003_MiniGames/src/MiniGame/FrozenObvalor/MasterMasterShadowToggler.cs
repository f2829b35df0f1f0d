/*
 * Fans one shadow on/off call out to every MasterShadowToggler found under this object, and each
 * of those switches its own ShadowTogglers.
 */
using UnityEngine;

namespace MiniGame.FrozenObvalor
{
    public class MasterMasterShadowToggler : MonoBehaviour
    {
        public bool isShadow { get; private set; }
        public void SetShadow(bool setShadow)
        {
            // Children are looked up on each call, so togglers added later are included. With none
            // found, isShadow keeps its previous value, because it is only assigned inside the
            // loop.
            var masterShadowTogglers = GetComponentsInChildren<MasterShadowToggler>();
            foreach (var masterShadowToggler in masterShadowTogglers)
            {
                masterShadowToggler.SetShadow(setShadow);  
                isShadow = setShadow;
            }

        }
    }
}
