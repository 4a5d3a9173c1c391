/*
 * Shared dialog front end that sends each DialogPart to the in-game panel when one is assigned, or
 * else to the fallback panel. While a dialog runs it pauses the camera and fades a shade image to
 * half alpha. DialogEnded undoes both and fires the end events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class DialogController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last controller to wake is the one other code reaches.
    /// </summary>
    public static DialogController Instance { get; private set; }
    public List<Speaker> Speakers = new List<Speaker>();
    public DialogPart CurrentDialog;
    public UnityEvent OnCurrentDialogEnded = new UnityEvent();
    public UnityEvent OnDialogStarted = new UnityEvent();
    public UnityEvent OnDialogEnded = new UnityEvent();
    [SerializeField] DialogInGamePanel dialogInGamePanel;
    [SerializeField] DialogPanel dialogPanel;
    Image shadeImage;

    void Awake()
    {
        Instance = this;
        Speakers = Resources.LoadAll<Speaker>("Speakers").ToList();
        shadeImage = GetComponent<Image>();
    }

    public void StartDialog(DialogPart dialogPart)
    {
        CurrentDialog = dialogPart;
        if (dialogInGamePanel != null)
        {
            dialogInGamePanel.StartDialog(dialogPart);
        }
        else
        {
            dialogPanel.StartDialog(dialogPart);
        }
        CameraController.IsPaused = true;
        // Fades over one second, and making the shade a raycast target keeps clicks from reaching
        // what lies under the dialog.
        shadeImage.DOFade(0.5f, 1);
        shadeImage.raycastTarget = true;

        OnDialogStarted.Invoke();
    }

    public void ContinueDialog(DialogPart dialogPart)
    {
        CurrentDialog = dialogPart;
        if (dialogInGamePanel != null)
        {
            dialogInGamePanel.ContinueDialog(dialogPart);
        }
        else
        {
            // The fallback panel has no continue step, so it is started again with the new part.
            dialogPanel.StartDialog(dialogPart);
        }
        CameraController.IsPaused = true;
        shadeImage.DOFade(0.5f, 1);
        OnDialogStarted.Invoke();
    }

    public void DialogEnded()
    {
        // OnDialogEnded fires while CurrentDialog still holds the part; OnCurrentDialogEnded fires
        // after it has been cleared.
        OnDialogEnded.Invoke();
        CurrentDialog = null;
        OnCurrentDialogEnded.Invoke();
        // Listeners here are one-shot: they are dropped after each dialog, so a subscriber must
        // add itself again for the next one.
        OnCurrentDialogEnded.RemoveAllListeners();
        shadeImage.DOFade(0, 1);
        shadeImage.raycastTarget = false;
        CameraController.IsPaused = false;
    }
}
