/*
 * Completes once the total of all increases in a watched value reaches _valueToComplete. Drops
 * only move the baseline. Unsubscribe clears the baseline, so the next call reseeds it and changes
 * made while unsubscribed are not counted.
 */
using Sirenix.Serialization;
using UnityEngine;

[CreateAssetMenu(fileName = "AccumulateAchievement", menuName = "Achievement/AccumulateAchievement")]
public class AccumulateAchievement : Achievement
{
    [OdinSerialize] private float _accumulateValue;
    [OdinSerialize] private float _currentValue = float.NaN;

    public void ResetValue()
    {
        isComplete = false;
        _accumulateValue = 0;
        _currentValue = float.NaN;
    }
    public override void Call(GameValue gameValue)
    {
        // NaN means "no baseline yet", so the first call only records the value; e.g. with a
        // baseline of 5, a value of 8 adds 3 to the total.
        _currentValue = !float.IsNaN(_currentValue) ? _currentValue : gameValue.Get();
        if (_currentValue >= gameValue.Get())
        {
            _currentValue = gameValue.Get();
        }
        else
        {
            _accumulateValue += gameValue.Get() - _currentValue;
            _currentValue = gameValue.Get();
            if (_accumulateValue >= _valueToComplete && isComplete == false)
            {
                CompleteAchivment();
            }
        }
    }

    public override void Unsubscribe()
    {
        base.Unsubscribe();
        _currentValue = float.NaN;
    }
}
