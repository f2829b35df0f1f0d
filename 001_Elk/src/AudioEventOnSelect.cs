/*
 * Posts the configured audio event when this UI element is selected or submitted, and passes each
 * move direction, as its enum name, to every listed reactor.
 */
using UnityEngine.EventSystems;

public class AudioEventOnSelect : UnityEngine.MonoBehaviour, ISelectHandler, IMoveHandler, ISubmitHandler
{
    public string eventName;
    
    public Reactor [] reactors;

    public void OnSelect(BaseEventData eventData)
    {
        Audio.Event(eventName);
    }
    
    public void OnMove(AxisEventData eventData)
    {
        foreach (Reactor reactor in reactors)
        {
            reactor.React(eventData.moveDir.ToString());   
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        Audio.Event(eventName);
    }
}
