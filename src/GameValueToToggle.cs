/*
 * Links a GameValue and a Toggle both ways; switching the toggle writes 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameValueToToggle : MonoBehaviour, IGameValueListener
{
    [SerializeField] private GameValue gameValue;
    [SerializeField] private Toggle toggle;

    public void Call(GameValue gameValue)
    {
        // The cast truncates, so 0.5 becomes 0 and shows as off.
        toggle.isOn = (int)gameValue.Get() > 0;
    }

    void Awake()
    {
        toggle.onValueChanged.AddListener(SetValue);
        gameValue.Subscribe(this);
        Call(gameValue);
    }

    void SetValue(bool value)
    {
        gameValue.Set(value ? 1 : 0);
    }

    void OnDestroy()
    {
        gameValue.Unsubscribe(this);
    }
}
