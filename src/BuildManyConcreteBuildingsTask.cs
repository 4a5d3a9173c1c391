/*
 * Task that counts weighted builds: each card in targetCards adds its own amount whenever it fires
 * OnBuild, and the task completes once the count reaches targetCount. Progress restarts at 0 on
 * every start.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization.Settings;

[CreateAssetMenu(fileName = "BuildManyConcreteBuildingsTask", menuName = "Technotopia/Task/BuildManyConcreteBuildingsTask")]
public class BuildManyConcreteBuildingsTask : Task
{
    [SerializeField] private BuildingCard targetCard;
    [SerializeField] private int targetCount;
	[SerializeField] private Dictionary<BuildingCard, int> targetCards = new Dictionary<BuildingCard, int>();
	private Dictionary<Action, BuildingCard> subscribers = new Dictionary<Action, BuildingCard>();

    private int currentCount;

    public override void Check()
    {
        taskText.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKey) + $": {currentCount}/{targetCount}";
        DOTween.Sequence()
            .Append(taskText.DOColor(Color.white, 0.5f))
            .Append(taskText.DOColor(textColor, 0.5f));
        if (currentCount >= targetCount)
        {
            Complete();
        }
    }

    protected override void Complete()
    {
        Unsubscribe();
        base.Complete();
    }

    public override void StartTask(TaskView text, bool isLoad)
    {
        base.StartTask(text, isLoad);
        currentCount = 0;
        Check();
        Subscribe();
    }

    private void BuildingPlaced()
    {
        currentCount += 1;
        Check();
    }

    private void BuildingPlaced(int count)
    {
        currentCount += count;
        Check();
    }

    private void Complete(Vector3 vector)
    {
        Unsubscribe();
        Check();
        Complete();
    }

    public override void Reset()
    {
        Unsubscribe();
        base.Reset();
    }

    void Subscribe()
    {
        foreach (var cardKey in targetCards.Keys)
        {
			// Each lambda is a new delegate instance, so it is stored with its card for later
			// removal; with A worth 1, B worth 3 and a target of 5, building B then A twice
			// reaches 5 and completes.
			Action action = () => BuildingPlaced(targetCards[cardKey]);
			cardKey.OnBuild += action;
			subscribers.Add(action, cardKey);
		}
	}

    void Unsubscribe()
    {
		foreach (var action in subscribers.Keys)
		{
			subscribers[action].OnBuild -= action;
		}
		// Cleared after the loop, since changing the dictionary while enumerating its keys would
		// throw.
		subscribers.Clear();
	}
}
