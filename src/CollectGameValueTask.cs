/*
 * Task that tracks growth of a GameValue from the moment it starts: progress is the current value
 * minus the value captured at start, and it completes when that difference reaches targetValue, so
 * start 40 and target 25 complete at 65.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization.Settings;

[CreateAssetMenu(fileName = "CollectGameValueTask", menuName = "Technotopia/Task/CollectGameValueTask")]
public class CollectGameValueTask : Task, IGameValueListener
{
    [SerializeField] GameValue targetGameValue;
    [SerializeField] float targetValue;

    float startValue;
    float currentValue;

    public void Call(GameValue gameValue)
    {
        Check();
    }

    public override void Check()
    {
        if (name == "Task_gover_15")
        {
            // For that one asset, a drop in the value lowers startValue so shown progress does not
            // fall: start 10, progress 5, value now 12 gives startValue 7 and progress still 5.
            if (currentValue > targetGameValue.Get() - startValue)
            {
                startValue -= currentValue - (targetGameValue.Get() - startValue);
            }
            
        }
        currentValue = targetGameValue.Get() - startValue;
        taskText.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKey) + $": {currentValue}/{targetValue}";
        DOTween.Sequence()
            .Append(taskText.DOColor(Color.white, 0.5f))
            .Append(taskText.DOColor(textColor, 0.5f));
        if (targetGameValue.Get() - startValue >= targetValue) Complete();
    }

    protected override void Complete()
    {
        targetGameValue.Unsubscribe(this);
        base.Complete();
    }

    public override void Reset()
    {
        targetGameValue.Unsubscribe(this);
        base.Reset();
    }

    public override void StartTask(TaskView text, bool isLoad)
    {
        base.StartTask(text, isLoad);
        startValue = targetGameValue.Get();
        Check();
        targetGameValue.Subscribe(this);
    }
}
