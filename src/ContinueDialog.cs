/*
 * Passes its dialog part to DialogController.ContinueDialog when activated.
 */
using UnityEngine;

public class ContinueDialog : EventResult
{
    [SerializeField]
    private DialogPart dialogPart;

    public override void Activate()
    {
        DialogController.Instance.ContinueDialog(dialogPart);
    }
}
