/*
 * Base type for components that react to a parameterless Poke call. Each subclass defines what
 * Poke does.
 */
using UnityEngine;

public abstract class TimeWidget : MonoBehaviour
{
    public abstract void Poke();
}
