/*
 * Shows the text only while gameValue plus subGameValue is zero or less. It displays gameValue
 * with Format and runs a looping red pulse while visible. It listens to both values, so a change
 * in either one checks visibility again.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class GameValueToTextBacklight : MonoBehaviour, IGameValueListener
{
    [SerializeField] private GameValue gameValue;
    [SerializeField] private GameValue subGameValue;
    [SerializeField] private string Format = "{0:0}";

    private TextMeshProUGUI text;
    private Color startColor;

    private Sequence tweenSequence;
    public void Call(GameValue changedValue)
    {
        text.enabled = gameValue.Get() + subGameValue.Get() <= 0;

        text.text = string.Format(Format, gameValue.Get());

        if (text.enabled) { tweenSequence.Play(); }
        else { tweenSequence.Pause(); }
    }

    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
        startColor = text.color;
        // The sequence is built once and then only paused or resumed: 0.5 s to red, 0.5 s back, a
        // 1 s wait, repeated forever by SetLoops(-1).
        tweenSequence = DOTween.Sequence();
        tweenSequence.Append(text.DOColor(Color.red, .5f));
        tweenSequence.Append(text.DOColor(startColor, .5f));
        tweenSequence.AppendInterval(1);
        tweenSequence.SetLoops(-1);
        tweenSequence.Pause();
        gameValue.Subscribe(this);
        subGameValue.Subscribe(this);
        Call(gameValue);
    }

    void OnDestroy()
    {
        gameValue.Unsubscribe(this);
        subGameValue.Unsubscribe(this);
        // Killing the sequence stops DOTween from tweening a text whose object is being destroyed.
        tweenSequence.Kill();
        tweenSequence = null;
    }
}
