/*
 * Shows one icon for each whole unit of a GameValue. A rise instantiates prefab icons under this
 * transform, and a fall hides the newest icons.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameValueToIcon : MonoBehaviour, IGameValueListener
{
    [SerializeField] private GameValue gameValue;
    [SerializeField] private List<IconLogic> _icon = new List<IconLogic>();
    [SerializeField] private Sprite _sprite;
    [SerializeField] private IconLogic _prefab;

    private int _currentValue;
    private int CurrentValue
    {
        get => _currentValue;
        set
        {
            // Only the difference is applied: going from 2 to 5 adds three icons, and going from 5
            // to 3 hides the last two.
            if (_currentValue < value)
            {
                for (int i = 0; i < value - _currentValue; i++) 
                    AddValue();
            }
            if (_currentValue > value)
            {
                for (int i = 0; i < _currentValue - value; i++)
                    RemoveIcon();
            }
            _currentValue = value;
        }
    }

    private void RemoveIcon()
    {
        // The last icon is taken, so icons leave in reverse order of creation; the object is
        // hidden and dropped from the list but not destroyed here.
        var icon = _icon[_icon.Count - 1];
        _icon.Remove(icon);
        icon.HideIcon();
    }

    void Awake()
    {
        // The starting icons are built with _currentValue set directly, so the Call that follows
        // finds no difference and adds none.
        _currentValue = (int)gameValue.Get();
        for (int i = 0; i < _currentValue; i++)
            AddValue();
        gameValue.Subscribe(this);
        Call(gameValue);
    }

    private void AddValue()
    {
        var icon = Instantiate(_prefab, transform);
        icon.Sprite = _sprite;
        icon.ShowIcon();
        _icon.Add(icon);
    }

    public void Call(GameValue gameValue)
    {
        CurrentValue = (int)gameValue.Get();
    }

    void OnDestroy()
    {
        gameValue.Unsubscribe(this);
    }
}
