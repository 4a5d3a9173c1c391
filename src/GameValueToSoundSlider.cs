/*
 * A slider link that first replaces a value of zero or below with _defaultValue, so the slider
 * never starts at or below zero. Awake repeats the base setup instead of calling it, and Check
 * applies the default again and refreshes the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameValueToSoundSlider : GameValueToSlider
{
    [SerializeField] private float _defaultValue = 0.5f;

    protected override void Awake()
    {
        if (gameValue.Get() <= 0)
        {
            gameValue.Set(_defaultValue);
        }
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener(gameValue.Set);
        gameValue.Subscribe(this);
        Call(gameValue);
    }

    public void Check()
    {
        if (gameValue.Get() <= 0)
        {
            gameValue.Set(_defaultValue);
        }
        Call(gameValue);
    }

    private void OnValidate()
    {
        slider = GetComponent<Slider>();
    }
}
