/*
 * Base class whose virtual Poke does nothing until a subclass overrides it.
 */
using UnityEngine;

namespace MiniGame.FrozenObvalor
{
    public class Pokable : MonoBehaviour
    {
        public virtual void Poke()
        {
            
        }
    }

    
}
