/*
 * Base for scripted events such as EndOfTurn; registration and context matching work as in
 * GameEvent, and subclasses define Invoke.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class HardEvent : SerializedScriptableObject, IGameEvent
{
    [SerializeField]
    private Context contextKey;

    public abstract void Invoke();

    public void Activate()
    {
        EventSystem.Set(this);
    }

    public Context GetContext()
    {
        return contextKey;
    }
}
