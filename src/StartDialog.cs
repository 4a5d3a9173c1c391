/*
 * Starts a dialog at the serialized part through DialogController.Instance when activated.
 */
using System;
using UnityEngine;

[Serializable]
public class StartDialog : EventResult
{
    [SerializeField]
    private DialogPart dialogPart;

    public override void Activate()
    {
        DialogController.Instance.StartDialog(dialogPart);
    }
}
