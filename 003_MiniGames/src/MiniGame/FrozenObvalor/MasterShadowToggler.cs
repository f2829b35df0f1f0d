/*
 * Applies one shadow setting to each ShadowToggler in its inspector-assigned array.
 */
using UnityEngine;

namespace MiniGame.FrozenObvalor
{
    public class MasterShadowToggler : MonoBehaviour
    {
        public ShadowToggler[] shadowTogglers;
        
        public bool isShadow { get; private set; }
        public void SetShadow(bool setShadow)
        {
            foreach (var shadowToggler in shadowTogglers)
            {
                shadowToggler.SetShadow(setShadow);
                // isShadow is only written inside the loop, so an empty array leaves it unchanged.
                isShadow = setShadow;
            }
        }
    }
}
