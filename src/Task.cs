/*
 * Base for tasks shown in a TaskView. StartTask binds the task to a view and, unless loading, runs
 * its start event results. Subclasses call Check to test progress and Complete when done. Complete
 * runs once: it fires completion results, visualises gains from the start or completion results at
 * the task text, notifies the manager, and runs a one-shot end action. Reset clears the completed
 * flag for reuse.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using TMPro;
using UnityEngine;

[Serializable]
public abstract class Task : SerializedScriptableObject
{
	[SerializeField]
	protected string textKey;

	/// <summary>
	/// Unity skips these fields while Odin serializes them, so the event results configured in the
	/// inspector are kept.
	/// </summary>
	[NonSerialized]
	[OdinSerialize]
	SimpleEvent OnTaskStarted = new SimpleEvent();

	[NonSerialized]
	[OdinSerialize]
	SimpleEvent OnTaskCompleted = new SimpleEvent();

	[HideInInspector]
	public TextMeshProUGUI taskText;

	protected Color textColor;

	/// <summary>
	/// Not serialized, so the asset does not keep completion state.
	/// </summary>
	[NonSerialized]
	bool completed = false;

	protected bool IsCompleted => completed;

	Action onTaskComplete;
	[SerializeField]
	BuildingType buildingTypeToFind;

	public bool IsUnsavable;

	public abstract void Check();

	public virtual void Reset()
	{
		completed = false;
	}

	public void AddOnTaskCompleted(ActivateUnityEvent activateUnityEvent)
	{
		OnTaskCompleted.AddEventResult(activateUnityEvent);
	}

	protected virtual void Complete()
	{
		// The guard makes repeated calls, such as ForceComplete after a normal completion, do
		// nothing.
		if (completed) return;
		completed = true;
		OnTaskCompleted.Activate();
		ShowIncome(OnTaskCompleted);
		TaskManager.Instance?.TaskComplete(this);
		onTaskComplete?.Invoke();
		// Clearing after invoking keeps the end action from running a second time.
		onTaskComplete = null;
	}

	public virtual void StartTask(TaskView taskView, bool isLoad)
	{
		taskText = taskView.text;
		// The view's current colour is kept so Check flashes can return to it.
		textColor = taskView.text.color;
		taskView.task = this;
		// On load, the start effects are skipped so their results do not run a second time.
		if (isLoad) return;
		OnTaskStarted.Activate();
		ShowIncome(OnTaskStarted);
	}

	/// <summary>
	/// Collects card rewards from the event results into one batch and visualises each value change
	/// separately, both from the task text position. It uses taskText, so StartTask must have run
	/// first.
	/// </summary>
	void ShowIncome(SimpleEvent simpleEvent)
	{
		var cards = new List<Card>();
		foreach (var eventResult in simpleEvent.GetEventResults())
		{
			switch (eventResult)
			{
				case AddCard addCard:
					// The exact-type comparison excludes only DialogCard itself, not types derived
					// from it.
					if (addCard.Card.GetType() == typeof(DialogCard))
						continue;
					cards.Add(addCard.Card);
					break;
                case AddCardFirst addCardFirst:
                    if (addCardFirst.Card.GetType() == typeof(DialogCard))
                        continue;
                    cards.Add(addCardFirst.Card);
                    break;
                case AddCardRandom addCardRandom:
	                if (addCardRandom.Card.GetType() == typeof(DialogCard)) //по задумке доменом не должен быть диалог, но мало ли что случится
		                continue;
	                cards.Add(addCardRandom.Card);
	                break;
				case AddValue addValue:
					UIIncomeVisualizator.Instance.VisualizeIncomeGameValue(taskText.transform.position, addValue.GetGameValue(), addValue.GetValue());
					break;
			}
		}
		
		UIIncomeVisualizator.Instance.ManyCardVisualizeCall(taskText.transform.position, null, cards);
	}

	/// <summary>
	/// Moves the camera to the first matching map position; an unset building type or no matches
	/// leave the camera where it is.
	/// </summary>
	public void TryToFindBuildingTypeOnMap()
	{
		if (buildingTypeToFind == null) return;

		Vector2Int[] positions;
		// This one task uses the heart building positions, while activation building types look
		// only at inactive positions.
		if (name == "Task_Final_03")
		{
            positions = TaskManager.Instance.heartBuildingsController.GetHeartBuildingsPositions();
		}
		else if (buildingTypeToFind is ActivateBuildingType)
		{
			positions = BuildingManager.GetInactivePositions(buildingTypeToFind as ActivateBuildingType);
		}
		else
		{
			positions = BuildingManager.GetPositions(buildingTypeToFind);
		}

		if (positions.Length == 0) return;
		
		CameraController.Instance.MoveToPosition(positions[0]);
	}

	public void SetEndAction(Action onTaskComplete)
	{
		this.onTaskComplete = onTaskComplete;
	}
	
	public string GetTextKey()
	{
		return textKey;
	}

	void GetTextKeyByName()
	{
		textKey = name;
	}

	public void ForceComplete() 
	{
		Complete();
	}
}
