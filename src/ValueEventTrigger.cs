/*
 * Throws its key through EventTrigger when a watched GameValue notifies it and the test holds.
 * Each value must be below the threshold when less is set, and at or above it otherwise. With any
 * set, one passing value is enough; without it, every value must pass.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ValueEventTrigger : EventTrigger, IGameValueListener
{
    [SerializeField]
    private bool any;
    [SerializeField]
    private List<GameValue> gameValues;
    [SerializeField]
    private bool less;
    [SerializeField]
    private float value;

    void IGameValueListener.Call(GameValue gameValue)
    {
        if (Check()) Activate();
    }

    /// <summary>
    /// FirstOrDefault finds the first result equal to any, or null falls back to !any; an empty
    /// list gives false with any and true without.
    /// </summary>
    private bool Check() => 
        Results().FirstOrDefault(b => b == any) ?? !any;

    private IEnumerable<bool?> Results() =>
        gameValues.Select(v => (bool?)(v.Get() < value ^ !less));

    private System.Collections.IEnumerator Start()
    {
        // Subscribing waits one frame, and OnDestroy removes every subscription.
        yield return null;
        foreach (var gameValue in gameValues)
        {
            gameValue.Subscribe(this);
        }
    }

    private void OnDestroy()
    {
        foreach (var gameValue in gameValues)
        {
            gameValue.Unsubscribe(this);
        }
    }
}
