/*
 * An instant step: Complete activates the SimpleEvent and returns true, so the controller moves
 * straight on to the next step.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialPartSimpleEvent : TutorialPart
{
    [SerializeField] private SimpleEvent OnActivate;
    public override float WaiteTime => 0;

    protected override void Activate(TutorialView panel)
    {
        panel.HideMessage();
    }

    protected override bool Complete()
    {
        OnActivate.Activate();
        return true;
    }

    internal override void OnDestroy()
    {
    }
}
