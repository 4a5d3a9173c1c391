/*
 * Completes after being notified _valueToComplete times, counting calls whatever values they
 * report; the count is saved with the asset.
 */
using Sirenix.Serialization;
using UnityEngine;

[CreateAssetMenu(fileName = "CounterAchievement", menuName = "Achievement/CounterAchievement")]
public class CounterAchievement : Achievement
{
    [OdinSerialize] private int _counter;

    public override void Call(GameValue gameValue)
    {
        _counter++;
        if (_counter >= _valueToComplete && isComplete == false)
        {
            CompleteAchivment();
        }
    }
}
