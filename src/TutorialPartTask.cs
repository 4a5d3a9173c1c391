/*
 * Base for tutorial steps that finish when a tracked value reaches a target. Activate shows the
 * optional message. Subclasses report progress through SetValue or AddValue, and any update that
 * brings the value to or above targetValue hides the message and calls OnComplete.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public abstract class TutorialPartTask : TutorialPart
{
    [SerializeField] private Sprite image;
    [SerializeField] private string textKey;
    [SerializeField] private float targetValue;

    private TutorialView panel;

    private float curentValue;

    public override float WaiteTime => 0;

    protected override void Activate(TutorialView panel)
    {
        panel.HideMessage();
        this.panel = panel;
        // With a null or empty key, no message is shown and the panel stays hidden from the
        // HideMessage call above.
        if (textKey != null && textKey != "")
        {
            panel.ShowMessage(textKey, image, 0.5f);
        }
    }

    protected override bool Complete()
    {
        return curentValue >= targetValue;
    }

    protected void SetValue(float value)
    {
        curentValue = value;
        // Checked on every update, so each call at or above the target calls OnComplete again.
        if (Complete())
        {
            panel.HideMessage();
            OnComplete();
        }
    }

    protected void AddValue(float inc)
    {
        SetValue(curentValue + inc);
    }
}
