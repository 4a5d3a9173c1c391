/*
 * Holds a task line reference and start, finish and completion events for a scene object; Awake
 * only tests whether a line is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class TaskEffector : MonoBehaviour
{
	[SerializeField] private TaskLine targetTask;

	[NonSerialized, OdinSerialize] private SimpleEvent onTaskStarted = new SimpleEvent();
	[NonSerialized, OdinSerialize] private SimpleEvent onTaskFinished = new SimpleEvent();
	
	[SerializeField] private ActivateUnityEvent _completeTaskAction = new ActivateUnityEvent();

	private void Awake()
	{
		if (targetTask)
		{

		}
	}
}
