/*
 * Recolors a TextMeshPro label while the pointer is over this object, and restores on exit the
 * color the label had at Awake.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonHiliter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private TextMeshProUGUI _textHighlite;
    [SerializeField]private Color _changeColor;
    [SerializeField]private List<Sprite> _colorSprite;
    private Color _standardColor;
    private void Awake()
    {
        // This is read only once, so any color set on the label later is replaced by this value on
        // the next pointer exit.
        _standardColor = _textHighlite.color;        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _textHighlite.color = _changeColor;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _textHighlite.color = _standardColor;
    }
}
