/*
 * Task that finishes the first time the chosen card fires OnBuild: it unsubscribes, refreshes its
 * text with a white flash and then completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization.Settings;

[CreateAssetMenu(fileName = "BuildConcreteBuildingTask", menuName = "Technotopia/Task/BuildConcreteBuildingTask")]
public class BuildConcreteBuildingTask : Task
{
    [SerializeField] BuildingCard targetCard;

    public override void Check()
    {
        taskText.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKey);
        DOTween.Sequence()
            .Append(taskText.DOColor(Color.white, 0.5f))
            .Append(taskText.DOColor(textColor, 0.5f));
    }

    public override void StartTask(TaskView text, bool isLoad)
    {
        base.StartTask(text, isLoad);
        targetCard.OnBuild += Complete;
        Check();
    }

    /// <summary>
    /// Removing the handler on reset keeps a restarted task from holding two subscriptions.
    /// </summary>
    public override void Reset()
    {
        targetCard.OnBuild -= Complete;
        base.Reset();
    }

    private void Complete()
    {
        targetCard.OnBuild -= Complete;
        Check();
        base.Complete();        
    }
}
