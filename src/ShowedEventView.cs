/*
 * Shows a resolved event. The image is first made transparent and both texts are emptied; then,
 * over half a second, the sprite fades in and DOTween types out the localized title and the chosen
 * solution's text.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class ShowedEventView : MonoBehaviour
{
    [SerializeField] private Image eventImage;
    [SerializeField] private TextMeshProUGUI eventTitleText;
    [SerializeField] private TextMeshProUGUI eventSolutionText;

    public void ShowEvent(ShowedEvent currentEvent)
    {
        eventImage.color = new Color(1, 1, 1, 0);
        eventTitleText.text = "";
        eventSolutionText.text = "";

        eventImage.sprite = currentEvent.Event.EventSprite;
        eventImage.DOFade(1, .5f);
        eventTitleText.DOText(LocalizationSettings.StringDatabase.GetLocalizedString(currentEvent.Event.TitleKey), .5f);
        // EventSolution is an index into TextGameEventSolutions.
        eventSolutionText.DOText(
            LocalizationSettings.StringDatabase.GetLocalizedString(currentEvent.Event.TextGameEventSolutions[currentEvent.EventSolution].SolutionTextKey),
            .5f);
    }
}
