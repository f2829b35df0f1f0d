/*
 * Holds a one-way flag: HookOnTo sets wasActivated, which FrozenObvalor polls before moving on.
 */
using UnityEngine;

namespace MiniGame.FrozenObvalor
{
    public class LiftPoint : MonoBehaviour
    {
        public bool wasActivated { get; private set; }

        public void HookOnTo()
        {
            wasActivated = true;
        }
    }
}
