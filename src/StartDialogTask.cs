/*
 * A task completed when a chosen dialog finishes. StartTask listens for dialog starts and checks
 * at once, in case that dialog is already running. Once the current dialog matches, the task stops
 * listening for starts and waits for the dialog end, which calls Complete. Reset and Complete
 * detach the listeners they own.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[CreateAssetMenu(fileName = "StartDialogTask", menuName = "Technotopia/Task/StartDialogTask")]
public class StartDialogTask : Task
{    
    [SerializeField]
    DialogPart dialog;
    public override void Check()
    {
        taskText.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKey);
        DG.Tweening.DOTween.Sequence()
            .Append(taskText.DOColor(Color.white, 0.5f))
            .Append(taskText.DOColor(textColor, 0.5f));
        // Switching listeners here means later starts are ignored, and only the end of this dialog
        // completes the task.
        if (DialogController.Instance.CurrentDialog == dialog && !IsCompleted)
        {
            DialogController.Instance.OnDialogStarted.RemoveListener(Check);
            DialogController.Instance.OnDialogEnded.AddListener(Complete);
        }       
    }

    protected override void Complete()
    {
        DialogController.Instance.OnDialogEnded.RemoveListener(Complete);
        base.Complete();
    }

    public override void Reset()
    {
        DialogController.Instance.OnDialogEnded.RemoveListener(Complete);
        DialogController.Instance.OnDialogStarted.RemoveListener(Check);
        base.Reset();
    }

    /// <summary>
    /// Only the named tasks pass isLoad through. All others are started as fresh, so their start
    /// effects run even on load. Check runs after the base call, which sets the task text it
    /// updates.
    /// </summary>
    public override void StartTask(TaskView text, bool isLoad)
	{
        Debug.Log("AddListener " + name);
        DialogController.Instance.OnDialogStarted.AddListener(Check);
        if ( name == "Task_bus_04"|| name == "Task_bus_12" || name == "Task_bus_17" || name == "Task_elite_17" || name == "Task_gover_17" ||
            name == "Task_worker_17" || name == "Task_Final_04")
        {
            base.StartTask(text, isLoad);
        }
        else
			base.StartTask(text, false);
		Check();
    }
}
