/*
 * Writes a GameValue into the TextMeshProUGUI on this object using Format, and flashes the text
 * colour whenever the shown number changes.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class GameValueToText : MonoBehaviour, IGameValueListener
{
    [SerializeField] private GameValue gameValue;
    [SerializeField] private string Format = "{0:0}";

    private TextMeshProUGUI text;
    private Color textStartColor;
    private float curentValue;

    public void Call(GameValue gameValue)
    {
        if (curentValue != gameValue.Get())
        {
            Sequence mySequence = DOTween.Sequence();
            // A drop fades to red and a rise fades to white, each over 1.5 s, then the colour
            // returns to the one read in Awake over another 1.5 s; the first Call compares against
            // 0, so a nonzero start value also flashes.
            mySequence.Append(text.DOColor(curentValue > gameValue.Get() ? Color.red : Color.white, 1.5f));
            mySequence.Append(text.DOColor(textStartColor, 1.5f));
        } 
        text.text = string.Format(Format, gameValue.Get());
        curentValue = gameValue.Get();
    }

    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
        textStartColor = text.color;
        gameValue.Subscribe(this);
        Call(gameValue);
    }

    void OnDestroy()
    {
        gameValue.Unsubscribe(this);
    }
}
