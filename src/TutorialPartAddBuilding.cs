/*
 * An instant step: Complete places the plan's building at the position through
 * TutorialBonusGenerator and returns true, so the controller moves straight on.
 */
using UnityEngine;

public class TutorialPartAddBuilding : TutorialPart
{
    [SerializeField] private Vector3Int position;
    [SerializeField] private ConstructionPlan plan;
    public override float WaiteTime => 0;

    protected override void Activate(TutorialView panel)
    {
        panel.HideMessage();
    }

    protected override bool Complete()
    {
        TutorialBonusGenerator.AddBuilding(position, plan);
        return true;
    }

    internal override void OnDestroy()
    {
    }

}
