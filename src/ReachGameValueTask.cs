/*
 * A task that completes once a game value reaches a target. It listens to that value and re-checks
 * on every change, with an optional second value that must be above zero first.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;

[Serializable]
[CreateAssetMenu(fileName = "ReachGameValueTask", menuName = "Technotopia/Task/ReachGameValueTask")]
public class ReachGameValueTask : Task, IGameValueListener
{
    [SerializeField]
    GameValue targetGameValue;
    [SerializeField]
    float targetValue;
    [SerializeField]
    GameValue CheckNotZeroGameValue;
    [SerializeField]
    bool clearValueOnQuestStart;
    
    /// <summary>
    /// Runs for each change of targetGameValue after StartTask subscribed, so progress text and
    /// completion stay current.
    /// </summary>
    public void Call(GameValue gameValue)
    {
        Check();
    }
    public override void Check()
    {
        // The text reads "<localized key>: <current>/<target>" and flashes white for 0.5 s, then
        // returns to the view's original colour.
        taskText.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKey) + $": {targetGameValue}/{targetValue}";
        DG.Tweening.DOTween.Sequence()
            .Append(taskText.DOColor(Color.white, 0.5f))
            .Append(taskText.DOColor(textColor, 0.5f));
        // The gate blocks only completion, not the text update. Example: target 100, current 120,
        // gate value 0 means no completion until the gate value rises above 0.
        if (CheckNotZeroGameValue != null && CheckNotZeroGameValue.Get() <= 0) return;
        // Reaching exactly the target also completes.
        if (targetGameValue.Get() >= targetValue)
        {
            Complete();
        }
    }

    protected override void Complete()
    {
        base.Complete();
        targetGameValue.Unsubscribe(this);        
    }

    public override void Reset()
    {
        targetGameValue?.Unsubscribe(this);
        base.Reset();
    }

    public override void StartTask(TaskView text, bool isLoad)
    {
        // Zeroing only on a fresh start keeps progress saved from an earlier session when loading.
        if(!isLoad && clearValueOnQuestStart)
        {
            targetGameValue.Set(0);
        }
        
        // The base call must come first, because it sets taskText and textColor that Check uses.
        base.StartTask(text, isLoad);
        targetGameValue.Subscribe(this);
        Check();
    }
}
