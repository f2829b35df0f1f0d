/*
 * Responds to selection input called on it from outside: Select and Submit play the audio event
 * named by eventName, Select, DeSelect and Submit fire the matching Animator trigger, and Move
 * passes its direction to each reactor in order.
 */
using UnityEngine;

namespace MiniGames.DecorationGame
{
    public class DecorationThing : MonoBehaviour
    {
        public string eventName;
        public Reactor[] reactors;
        
        private Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Select()
        {
            Audio.Event(eventName);
            // The Animator is optional; without one, only the audio and the reactors respond.
            if (_animator)
            {
                _animator.SetTrigger("Highlighted");
            }
        }

        public void DeSelect()
        {
            if (_animator)
            {
                _animator.SetTrigger("Normal");
            }
        }

        public void Move(string direction)
        {
            foreach (var reactor in reactors)
            {
                reactor.React(direction);
            }
        }

        public void Submit()
        {
            Audio.Event(eventName);
            if (_animator)
            {
                _animator.SetTrigger("Pressed");
            }
        }
    }
}
