/*
 * Adds every increase of the watched values into a separate GameValue and completes once that
 * running total reaches the threshold.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementSaveAll : Achievement
{
    private Dictionary<GameValue, float> _currentValue = new Dictionary<GameValue, float>();
    [SerializeField]
                              GameValue achivevementGameValue;

    public override void Subscribe(SteamManager steam)
    {
        foreach (GameValue gameValue in _value)
        {
            gameValue.Subscribe(this);
            // Baseline snapshot of each watched value.
            _currentValue[gameValue] = gameValue.Get();
        }
    }

    public override void Call(GameValue gameValue)
    {
        _currentValue.TryGetValue(gameValue, out float currentValue);
        if (gameValue.Get() > currentValue)
        {
            // E.g. with a baseline of 3, a value of 5 adds 2; a drop adds nothing but still lowers
            // the baseline.
            achivevementGameValue.Set(achivevementGameValue.Get() + (gameValue.Get() - currentValue));
        }

        if (achivevementGameValue.Get() >= _valueToComplete && isComplete == false)
        {
            CompleteAchivment();
        }

        _currentValue[gameValue] = gameValue.Get();
    }
}
