/*
 * Task row UI: clicking asks the bound task to focus the camera on its target building, and
 * hovering fades the row image in and out.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TaskView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public TextMeshProUGUI text;
    public Image image;
    public Task task;

    public void OnPointerClick(PointerEventData eventData)
    {
        // task stays null until a Task's StartTask binds itself to this view.
        if(task == null) return;
        task.TryToFindBuildingTypeOnMap();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Killing the running fade first keeps quick enter and exit events from leaving two fades
        // fighting over alpha.
        image.DOKill();
        image.DOFade(1f, 0.5f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        image.DOKill();
        image.DOFade(0f, 0.5f);
    }
}
