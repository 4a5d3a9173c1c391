/*
 * Fills a small card preview with the card's button sprite and the localized text found under the
 * card's ButtonText key.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class BubbleCard : MonoBehaviour
{
    [SerializeField]
    Image cardImage;
    [SerializeField]
    TextMeshProUGUI cardText;

    public void ShowCard(Card card)
    {
        cardImage.sprite = card.ButtonImage;
        cardText.text = LocalizationSettings.StringDatabase.GetLocalizedString(card.ButtonText);
    }
}
