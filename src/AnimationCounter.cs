/*
 * Signed counter shown on a TextMeshPro label. onZero fires whenever a change lands exactly on
 * zero from either direction, e.g. Sub from 1 or Add from -1.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class AnimationCounter : MonoBehaviour
{
    [SerializeField] private TextMeshPro text;
    [SerializeField] private UnityEvent onZero;
    private int counter;
    public void Add()
    {
        counter++;
        // ZeroCheck runs before SetText, so onZero listeners still see the old number.
        ZeroCheck();
        SetText();
    }

    private void ZeroCheck()
    {
        if (counter == 0)
        {
            onZero.Invoke();
        }
    }

    public void Sub()
    {
        counter--;
        ZeroCheck();
        SetText();
    }

    private void SetText()
    {
        text.text = counter.ToString();
    }
}
