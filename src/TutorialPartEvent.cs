/*
 * An instant step: Complete invokes OnActivate and returns true, so the controller runs it and
 * moves on without waiting for the player.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialPartEvent : TutorialPart
{
    [SerializeField] private UnityEvent OnActivate;
    public override float WaiteTime => 0.01f;

    protected override void Activate(TutorialView panel)
    {
        panel.HideMessage();
    }

    protected override bool Complete()
    {
        OnActivate.Invoke();
        return true;
    }

    internal override void OnDestroy()
    {
    }
}
