/*
 * Sets the game value to this result's Value when activated.
 */
using UnityEngine;

public class SetValue : EventResult
{
    [SerializeField]
    private GameValue gameValue;

    public override void Activate()
    {
        gameValue.Set(Value);
    }
}
