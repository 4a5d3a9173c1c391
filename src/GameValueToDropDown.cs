/*
 * Links a GameValue and a TMP dropdown both ways. A change in the value selects the matching
 * option index, and a user's choice writes that index back. Awake subscribes and applies the
 * current value at once.
 */
using UnityEngine;
using TMPro;

public class GameValueToDropDown : MonoBehaviour, IGameValueListener
{
    [SerializeField] private GameValue gameValue;

    [SerializeField] private TMP_Dropdown dropDown;
   
    private int curentValue;

    public void Call(GameValue gameValue)
    {
        dropDown.value = (int)gameValue.Get();
        curentValue = (int)gameValue.Get();
    }

    void Awake()
    {
        dropDown.onValueChanged.AddListener(SetValue);
        gameValue.Subscribe(this);
        Call(gameValue);
    }

    void SetValue(int value)
    {
        gameValue.Set(value);
    }

    void OnDestroy()
    {
        gameValue.Unsubscribe(this);
    }
}
