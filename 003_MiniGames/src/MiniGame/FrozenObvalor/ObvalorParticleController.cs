/*
 * Keeps at most one particle system active: every entry is deactivated, then the chosen one is
 * configured and activated.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace MiniGame.FrozenObvalor
{
    public class ObvalorParticleController : MonoBehaviour
    {
        public ParticleSystem[] particleSystems;

        /// <summary>
        /// An index of -1 leaves all systems off; any other value must be a valid index. prewarm is
        /// written before activation, so the restarted system uses it.
        /// </summary>
        public void SetParticleSystem(int index, bool prewarm = true)
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].gameObject.SetActive(false);
            }

            if (index != -1)
            {
                var main = particleSystems[index].main;
                main.prewarm = prewarm;
                particleSystems[index].gameObject.SetActive(true);
            }
        }
    }
}
