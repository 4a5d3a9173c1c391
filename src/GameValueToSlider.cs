/*
 * Links a GameValue and the Slider on this object both ways: moving the slider calls Set directly,
 * and a change in the value moves the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameValueToSlider : MonoBehaviour, IGameValueListener
{
    [SerializeField] protected GameValue gameValue;

    protected Slider slider;
    private float curentValue;

    public void Call(GameValue gameValue)
    {
        // Setting slider.value fires onValueChanged with the same number; for a plain GameValue,
        // the equality check in Set ends that round trip.
        slider.value = gameValue.Get();
        curentValue = gameValue.Get();
    }

    protected virtual void Awake()
    {
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener(gameValue.Set);
        gameValue.Subscribe(this);
        Call(gameValue);
    }

    void OnDestroy()
    {
        gameValue.Unsubscribe(this);
    }
}
