/*
 * Ordered list of EventResults that Activate runs one after another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SimpleEvent : IEvent
{
    [SerializeField]
    private List<EventResult> eventResults = new List<EventResult>();

    public void Activate()
    {
        eventResults.ForEach(r => r.Activate());
    }

    public void AddEventResult(EventResult eventResult)
    {
        eventResults.Add(eventResult);
    }

    public void SetEventResults(List<EventResult> newEventResults)
    {
        // The given list itself is kept, and GetEventResults returns the live list, so changes
        // made through either reach this event.
        eventResults = newEventResults;
    }

    public List<EventResult> GetEventResults()
    {
        return eventResults;
    }
}
