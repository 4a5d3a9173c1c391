/*
 * Scriptable event that runs its SimpleEvent results once a trigger matching its context is
 * thrown. The context and results are stored by Odin, and Unity's serializer skips them.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "GameEvent", menuName = "Technotopia/GameEvent", order = 1)]
public class GameEvent : SerializedScriptableObject, IEvent, IGameEvent
{
    [OdinSerialize, NonSerialized]
    private Context context;
    [OdinSerialize, NonSerialized]
    private SimpleEvent simpleEvent = new SimpleEvent();

    public void Activate()
    {
        // Registers the event under its context's key with the default value 100, replacing any
        // earlier value.
        EventSystem.Set(this);
    }

    public void Invoke()
    {
        simpleEvent.Activate();
    }

    public Context GetContext()
    {
        return context;
    }
}
