/*
 * Wraps a UI Button as one entry of a category selector. A click raises onChange with this entry's
 * configured index and colors its label as selected, and callers reset other entries through
 * DisselectButton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CategoryButton : MonoBehaviour
{
    [SerializeField] private Button _changeButton;
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private int _index;
    [SerializeField] private Color _selectColor;
    [SerializeField] private Color _diselectedColor;
    public event EventHandler<int> onChange;

    private void OnEnable()
    {
        _changeButton.onClick.AddListener(OnChange);
    }
    private void OnDisable()
    {
        _changeButton?.onClick.RemoveListener(OnChange);
    }

    private void OnChange()
    {
        // Subscribers run before the label is recolored, so a handler that deselects every button,
        // this one included, still leaves this one showing the selected color.
        onChange?.Invoke(this, _index);
        _text.color = _selectColor;
    }

    public void DisselectButton()
    {
        _text.color = _diselectedColor;
    }

    public void Select()
    {
        _changeButton.Select();
        _text.color = _selectColor;
    }
}
