/*
 * Result that invokes a UnityEvent when activated. The empty constructor leaves listeners to the
 * inspector.
 */
using UnityEngine.Events;
using System;

[Serializable]
public class ActivateUnityEvent : EventResult
{
    public UnityEvent unityEvent = new UnityEvent();

    public ActivateUnityEvent()
    { }

    public ActivateUnityEvent(Action action)
    {
        // The action is added as a runtime listener, which Unity does not save with the asset.
        unityEvent.AddListener(action.Invoke);
    }

    public override void Activate()
    {
        unityEvent.Invoke();
    }
}
