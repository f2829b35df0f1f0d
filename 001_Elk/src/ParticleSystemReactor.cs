/*
 * Emits a fixed burst of particles from the attached particle system on each reaction to a
 * non-null signal.
 */
using UnityEngine;

public class ParticleSystemReactor : Reactor
{
    public int count;
    ParticleSystem _particleSystem;

    void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
    }

    public override Coroutine React(string signal)
    {
        if (signal == null) return null;
        _particleSystem.Emit(count);
        return null;
    }
}
