/*
 * Asks TaskManager to activate questLine; does nothing when no TaskManager instance exists.
 */
using UnityEngine;

public class ActivateQuestLine : EventResult
{
    [SerializeField]
    public TaskLine questLine;

    public override void Activate()
    {
        TaskManager.Instance?.TryActivateTaskLine(questLine);
    }
}
