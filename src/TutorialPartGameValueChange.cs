/*
 * Like the GameValue step, but measured from activation: the value read at activation is the
 * baseline, so a start of 10 and a new value of 13 pass 3 to SetValue.
 */
using UnityEngine;

public class TutorialPartGameValueChange : TutorialPartTask, IGameValueListener
{
    [SerializeField] private GameValue target;
    private float startValue;

    public void Call(GameValue gameValue)
    {
        SetValue(gameValue.Get() - startValue);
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
        startValue = target.Get();
    }

    internal override void OnDestroy()
    {
        target.Unsubscribe(this);
    }
}
