/*
 * Reacts to a signal, also callable from Yarn dialogue as the React command, by firing an animator
 * trigger and an audio event.
 */
using UnityEngine;
using Yarn.Unity;

public class AnimationReactor : Reactor
{
    public string parameter;
    public string audioEvent;
    Animator _animator;
    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    [YarnCommand("React")]
    public override Coroutine React(string signal)
    {
        _animator.SetTrigger(parameter);
        Audio.Event(audioEvent);
        // Nothing runs over time, so there is nothing to wait on.
        return null;
    }
}
