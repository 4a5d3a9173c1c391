/*
 * Asset holding an ordered list of tasks run one after another in a task view. Its progress index
 * lives in TaskManager's static table rather than in the asset, so it survives scene changes and
 * saves; each task reports completion through OnTaskComplete, which advances the index and starts
 * the next one until the list runs out.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

[CreateAssetMenu(fileName = "TaskLine", menuName = "Technotopia/Task/TaskLine")]
public class TaskLine : SerializedScriptableObject
{
    [SerializeField] List<Task> tasks;
    [SerializeField] bool isGloabal;

    /// <summary>
    /// Reads as 0 for a line with no entry in TaskManager's table; writing adds the entry.
    /// </summary>
    private int taskIndex { get => TaskManager.TaskIndexGet(this); set => TaskManager.TaskIndexSet(this, value); }

    TaskView currentTaskView;

    [NonSerialized, OdinSerialize] private SimpleEvent onLineStarted = new SimpleEvent();
    [NonSerialized, OdinSerialize] private SimpleEvent onLineFinished = new SimpleEvent();

    public bool IsGlobal => isGloabal;

    public void StartTaskLine(TaskView taskView, bool isLoad)
    {
        // Covers finished lines: after CompleteTaskLine the index is 100000, so a restarted line
        // only removes its new view and drops out of the active list.
        if (taskIndex < 0 || taskIndex >= tasks.Count)
        {
            Destroy(taskView.gameObject);
            TaskManager.Instance.TryCompleteTaskLine(this);
            return;
        }

        if (taskIndex == 0)
        {
            onLineStarted.Activate();
        }

        // Outside a load, an unsavable current task past the first is started from the task before it.
        if (!isLoad && taskIndex > 0 && tasks[taskIndex].IsUnsavable)
        {
            taskIndex--;
        }

        currentTaskView = taskView;
        StartTask(taskIndex, isLoad);
    }

    public void CompleteTaskLine()
    {
        // Far past any task count, so StartTaskLine treats the line as done and GetCurrentTask
        // returns null.
        taskIndex = 100000;
        onLineFinished.Activate();
        TaskManager.Instance.TryCompleteTaskLine(this);
        {
            foreach (var task in tasks)
            {
                task.Reset();
            }

            if (currentTaskView != null)
            {
                Destroy(currentTaskView.gameObject);
            }

            currentTaskView = null;
        }
    }

    private void StartTask(int index, bool isLoad)
    {
        if (tasks.Count <= index)
        {
            CompleteTaskLine();
            return;
        }

        tasks[index].SetEndAction(OnTaskComplete);
        tasks[index].StartTask(currentTaskView, isLoad);
    }

    private void OnTaskComplete()
    {
        Debug.Log($"OnTaskComplete {taskIndex}");
        taskIndex++;
        StartTask(taskIndex, false);
    }

    public Task GetTask(int index)
    {
        if (index >= 0 && index < tasks.Count)
            return tasks[index];
        return null;
    }


    public void Reset()
    {
        foreach (var task in tasks)
        {
            task.Reset();
        }    
    }

    public Task GetCurrentTask()
    {
        if (taskIndex < 100)
            return tasks[taskIndex];
        return null;
    }

    public int GetTaskIndex()
    {
        return taskIndex;
    }
}
