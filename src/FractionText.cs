/*
 * Shows a GameValue as text. SetValue reads and caches the value, SetText re-renders the cached
 * number, and SetNull shows "0" without touching the cache.
 */
using TMPro;
using UnityEngine;

public class FractionText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private GameValue _value;

    float val;
 
    public void SetText() {
        _text.text = string.Format("{0}", val);
    }

    public void SetNull() {
        _text.text = "0";
    }

    public void SetValue() {
        val = _value.Get();
        SetText();
    }
}
