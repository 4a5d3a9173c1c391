/*
 * Adds every increase of the watched values into a separate GameValue and completes once that
 * running total reaches the threshold.
 */
using UnityEngine;

public class AchievementSaveAll : Achievement
{
    private float _currentValue;
    [SerializeField]
                              GameValue achivevementGameValue;

    public override void Subscribe(SteamManager steam)
    {
        foreach (GameValue gameValue in _value)
        {
            gameValue.Subscribe(this);
            // Baseline snapshot; with several values, it ends up holding the last one's value.
            _currentValue = gameValue.Get();
        }
    }

    public override void Call(GameValue gameValue)
    {
        if (gameValue.Get() > _currentValue)
        {
            // E.g. with a baseline of 3, a value of 5 adds 2; a drop adds nothing but still lowers
            // the baseline.
            achivevementGameValue.Set(achivevementGameValue.Get() + (gameValue.Get() - _currentValue));
        }

        if (achivevementGameValue.Get() >= _valueToComplete && isComplete == false)
        {
            CompleteAchivment();
        }

        _currentValue = gameValue.Get();
    }
}
