/*
 * Adds Value to a GameValue when activated. SetValues and the getters let code build and read such
 * results, as QuickTextGameEvent does when it fills solution variants.
 */
using UnityEngine;

public class AddValue : EventResult
{
    [SerializeField]
    private GameValue gameValue;

    public override void Activate()
    {
        gameValue.Add(Value);
    }

    public void SetValues(GameValue newGameValue, float value)
    {
        gameValue = newGameValue;
        Value = value;
    }
    
    public float GetValue()
    {
        return Value;
    }

    public GameValue GetGameValue()
    {
        return gameValue;
    }
}
