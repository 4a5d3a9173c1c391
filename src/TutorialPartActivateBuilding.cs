/*
 * Finishes its step when the target building raises OnBuildingActivated; the listener is removed
 * when the controller is destroyed.
 */
using UnityEngine;

public class TutorialPartActivateBuilding : TutorialPartTask
{
    [SerializeField] private ActivateBuildingType targetBuilding;

    protected override void Activate(TutorialView panel)
    {
        base.Activate(panel);
        targetBuilding.OnBuildingActivated.AddListener(OnComplete);
    }

    internal override void OnDestroy()
    {
        targetBuilding.OnBuildingActivated.RemoveListener(OnComplete);
    }
}
