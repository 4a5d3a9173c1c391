/*
 * Registers the game event in EventSystem with Value, overwriting any stored number.
 */
using UnityEngine;

public class SetEvent : EventResult
{
    [SerializeField]
    private GameEvent gameEvent;

    public override void Activate()
    {
        EventSystem.Set(gameEvent, Value);
    }
}
