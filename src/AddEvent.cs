/*
 * Adds this result's Value to the event's number in EventSystem, which starts at zero if the event
 * is new.
 */
using UnityEngine;

public class AddEvent : EventResult
{
    [SerializeField]
    private GameEvent gameEvent;

    public override void Activate()
    {
        EventSystem.Add(gameEvent, Value);
    }
}
