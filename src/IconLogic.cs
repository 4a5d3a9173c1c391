/*
 * A UI icon that grows to a square of _size or shrinks to zero over _timeToShow with DOTween. It
 * shows its popup object while the pointer is over it. The pointer callbacks need an EventSystem
 * and a raycast target on this object.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IconLogic : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    [SerializeField] private Image _image;
    [SerializeField] private float _timeToShow;
    [SerializeField] private float _size = 20f;
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private GameObject _popup;

    public Sprite Sprite { get => _image.sprite; set => _image.sprite = value; }

    public void ShowIcon() =>
        _rectTransform.DOSizeDelta(new Vector2(_size,_size), _timeToShow);

    public void HideIcon() =>
       _rectTransform.DOSizeDelta(new Vector2(0,0), _timeToShow);

    public void OnPointerEnter(PointerEventData eventData) =>
        _popup.SetActive(true);

    public void OnPointerExit(PointerEventData eventData) =>
        _popup.SetActive(false);
        
}
