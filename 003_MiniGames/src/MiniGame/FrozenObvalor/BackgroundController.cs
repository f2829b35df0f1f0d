/*
 * Shows at most one background: SetBackground hides all, then activates entry backgroundNum−1, so
 * 0 shows none and 2 the second.
 */
using UnityEngine;

namespace MiniGame.FrozenObvalor
{
    public class BackgroundController : MonoBehaviour
    {
        public BackgroundFlicker[] backgrounds;
    
        public void SetBackground(int backgroundNum)
        {
            foreach (BackgroundFlicker background in backgrounds)
            {
                background.gameObject.SetActive(false);
            }

            if (backgroundNum != 0)
                backgrounds[backgroundNum - 1].gameObject.SetActive(true);
        }
    }
}
