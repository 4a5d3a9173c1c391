/*
 * Finishes when targetDialog ends. Activate checks at once in case that dialog is already running;
 * otherwise Check waits on OnDialogStarted, then switches to OnDialogEnded. That handler unhooks
 * itself before the base OnComplete advances the tutorial.
 */
using UnityEngine;

public class TutorialPartEndDialog : TutorialPartTask
{
    [SerializeField] private DialogPart targetDialog;

    protected override void Activate(TutorialView panel)
    {
        base.Activate(panel);
        DialogController.Instance.OnDialogStarted.AddListener(Check);
        Check();
    }

    private void Check()
    {
        if (DialogController.Instance.CurrentDialog == targetDialog)
        {
            DialogController.Instance.OnDialogStarted.RemoveListener(Check);
            DialogController.Instance.OnDialogEnded.AddListener(OnComplete);
        }
    }

    private void OnComplete()
    {
        DialogController.Instance.OnDialogEnded.RemoveListener(OnComplete);
        base.OnComplete();
    }

    internal override void OnDestroy()
    {
        DialogController.Instance.OnDialogStarted.RemoveListener(Check);
        DialogController.Instance.OnDialogEnded.RemoveListener(OnComplete);
    }
}
