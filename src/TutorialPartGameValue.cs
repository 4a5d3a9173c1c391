/*
 * Each notification from target passes the new value to SetValue. Once Complete returns true, it
 * unsubscribes and advances the tutorial.
 */
using UnityEngine;

public class TutorialPartGameValue : TutorialPartTask, IGameValueListener
{
    [SerializeField] private GameValue target;

    public void Call(GameValue gameValue)
    {
        SetValue(gameValue.Get());
        if (!Complete())
            return;
        target.Unsubscribe(this);
        OnComplete();
    }

    public override float WaiteTime => 0.1f;

    protected override void Activate(TutorialView panel)
    {
        base.Activate(panel);
        target.Subscribe(this);
    }

    internal override void OnDestroy()
    {
        target.Unsubscribe(this);
    }
}
