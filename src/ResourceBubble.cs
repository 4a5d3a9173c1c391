/*
 * Shows its bubble object while the pointer is over this element and hides it when the pointer
 * leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ResourceBubble : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    GameObject _bubble;

    public void OnPointerEnter(PointerEventData eventData)
    {
        _bubble.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _bubble.SetActive(false);
    }
}
