/*
 * Asset holding one DialogPart reference, which SetDialog replaces.
 */
using UnityEngine;

[CreateAssetMenu]
public class MetaDialogHolder : ScriptableObject
{
    public DialogPart dialog;

    public void SetDialog(DialogPart dialogPart)
    {
        dialog = dialogPart;
    }
}
