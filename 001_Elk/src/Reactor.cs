using UnityEngine;

/// <summary>
/// Base for components that answer a signal (an input event name, a move direction, "poke" ...)
/// with an animation, a sound or the like. Callers may yield the returned coroutine to wait for
/// the reaction; null means there is nothing to wait for.
/// </summary>
public abstract class Reactor : MonoBehaviour
{
    /// <summary>
    /// The default lets callers react without a signal; overrides take the default of this
    /// declaration when called through a Reactor reference.
    /// </summary>
    public virtual Coroutine React(string signal = null)
    {
        return null;
    }
}
