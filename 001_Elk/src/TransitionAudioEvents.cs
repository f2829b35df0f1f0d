/*
 * Groups a snapshot's audio event lists: start events, post-fade start events and location
 * transition events. GetTransition and GetTransitions search the transition events by matching
 * from and to while ignoring case.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TransitionAudioEvents
{
    public SnapshotStartEvent[] onStartEvents;
    public SnapshotStartEvent[] onPostFadeStartEvents;

    public LocationTransitionEvent[] locationTransitionEvents;

    /// <summary>
    /// Returns the first matching entry, or null when none match.
    /// </summary>
    public LocationTransitionEvent GetTransition(string from, string to)
    {
        foreach (LocationTransitionEvent transitionEvent in locationTransitionEvents)
        {
            if (transitionEvent.from.Equals(from, StringComparison.InvariantCultureIgnoreCase) && transitionEvent.to.Equals(to, StringComparison.InvariantCultureIgnoreCase))
            {
                return transitionEvent;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every match in list order, or an empty array when none match.
    /// LocationTransitionEventManager posts every entry this returns.
    /// </summary>
    public LocationTransitionEvent[] GetTransitions(string from, string to)
    {
        List<LocationTransitionEvent> transitions = new List<LocationTransitionEvent>();
        foreach (LocationTransitionEvent transitionEvent in locationTransitionEvents)
        {
            if (transitionEvent.from.Equals(from, StringComparison.InvariantCultureIgnoreCase) && transitionEvent.to.Equals(to, StringComparison.InvariantCultureIgnoreCase))
            {
                transitions.Add(transitionEvent);
            }
        }

        return transitions.ToArray();
    }
}
