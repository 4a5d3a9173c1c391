/*
 * Finishes its step when the target card raises OnBuild; the handler is removed when the
 * controller is destroyed.
 */
using UnityEngine;

public class TutorialPartBuilding : TutorialPartTask
{
    [SerializeField] private BuildingCard targetCard;

    protected override void Activate(TutorialView panel)
    {
        base.Activate(panel);
        targetCard.OnBuild += OnComplete;
    }

    internal override void OnDestroy()
    {
        targetCard.OnBuild -= OnComplete;
    }
}
