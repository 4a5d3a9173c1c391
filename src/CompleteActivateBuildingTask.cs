/*
 * Task counting activations of one building type: each OnBuildingActivated event raises the count
 * and re-checks it, and the task completes at targetCount, 1 by default. The count starts from 0
 * each time the task starts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization.Settings;

[CreateAssetMenuAttribute(fileName = "CompleteActivateBuildingTask", menuName = "Technotopia/Task/CompleteActivateBuildingTask")]
public class CompleteActivateBuildingTask : Task
{
    [SerializeField] ActivateBuildingType targetBuilding;
    [SerializeField] int targetCount = 1;
    int currentCount;

    public override void Check()
    {
        taskText.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKey) + $": {currentCount}/{targetCount}";
        DOTween.Sequence()
            .Append(taskText.DOColor(Color.white, 0.5f))
            .Append(taskText.DOColor(textColor, 0.5f));
        if (currentCount >= targetCount) Complete();
    }

    protected override void Complete()
    {
        targetBuilding.OnBuildingActivated.RemoveListener(IncrementCurrentCount);
        targetBuilding.OnBuildingActivated.RemoveListener(Check);
        base.Complete();
    }

    public override void Reset()
    {
        targetBuilding.OnBuildingActivated.RemoveListener(IncrementCurrentCount);
        targetBuilding.OnBuildingActivated.RemoveListener(Check);
        base.Reset();
    }

    public override void StartTask(TaskView text, bool isLoad)
    {
        base.StartTask(text, isLoad);
        currentCount = 0;
        Check();
        // Added in this order so the count is raised before Check reads it; with a target of 2 the
        // first activation shows 1/2 and the second completes.
        targetBuilding.OnBuildingActivated.AddListener(IncrementCurrentCount);
        targetBuilding.OnBuildingActivated.AddListener(Check);
    }

    void IncrementCurrentCount() => currentCount++;
}
