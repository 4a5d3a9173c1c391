/*
 * Holds serialized confirm and cancel buttons, but its enable and disable hooks are empty, so no
 * listeners are attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWindowsMenu : MonoBehaviour
{
    [SerializeField] private Button _confirmButton;
    [SerializeField] private Button _cancelButton;


    private void OnEnable()
    {
    }
    private void OnDisable()
    {

    }
}
