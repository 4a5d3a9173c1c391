/*
 * Maps each trigger name to an ordered list of events and fires the next event each time that
 * trigger is set. Unknown triggers are ignored, and so are exhausted lists. The exception is a
 * name containing "Repeat", which wraps back to its first event.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using UnityEngine.Events;

public class BuildingAnimationSequences : ScriptBuildingAnimation
{
    [OdinSerialize] private Dictionary<string, List<UnityEvent>> sequences;
    [NonSerialized] private Dictionary<string, IEnumerator<UnityEvent>> pointers;
    private void Awake()
    {
        // One live enumerator per list holds that trigger's position between calls.
        pointers = sequences.ToDictionary(p => p.Key, p => p.Value.AsEnumerable().GetEnumerator());
        var tr = transform.Find("Scaffolding");
        if (tr)
        {
            // A child named Scaffolding, if present, is switched on when the building wakes.
            tr.gameObject.SetActive(true);
        }
    }

    protected override void SetTrigger(string trigger)
    {
        if (pointers.TryGetValue(trigger, out IEnumerator<UnityEvent> pointer))
        {
            if (pointer.MoveNext())
            {
                pointer.Current.Invoke();
            }
            else
            {
                if (trigger.Contains("Repeat"))
                {
                    pointer.Reset();
                    pointer.MoveNext();
                    pointer.Current.Invoke();
                }
            }
        }
    }
}
