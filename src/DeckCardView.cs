/*
 * Renders one card tile in the deck panel and, in delete mode, forwards clicks to the owning
 * UIDeckPanel. ShowCard fills sprites and localized texts according to the card type, remembers
 * the card and panel, and pops the tile in from zero scale. GetCard lets the panel read back which
 * card a view holds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class DeckCardView : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    protected Image bonusBackImage;
    [SerializeField]
    protected Image bonusCardFormImage;
    [SerializeField]
    protected Image bonusImage;
    [SerializeField]
    protected  TextMeshProUGUI bonusTitleText;
    [SerializeField]
    protected TextMeshProUGUI bonusDescriptionText;
    /// <summary>
    /// Set by the panel each time it shows the tile; when false, clicks are ignored.
    /// </summary>
    public bool IsEnableToDeleteCard;

    protected Card card;

    private UIDeckPanel deckPanel;

    /// <summary>
    /// Relies on ShowCard having stored the panel and card first.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if(IsEnableToDeleteCard) deckPanel.DeleteCard(card);
    }

    public void ShowCard(Card card, UIDeckPanel panel)
    {
        // Starting at zero scale lets the tween at the end grow the tile to full size over 0.5 s.
        transform.localScale = Vector3.zero;
        bonusBackImage.sprite = card.CardBackSprite;

        if (card.CardFormSprite)
        {
            bonusCardFormImage.sprite = card.CardFormSprite;
            bonusCardFormImage.color = Color.white;
        }
        else
        {
            // A clear colour hides the form image when the card has no form sprite, instead of
            // showing the previous sprite.
            bonusCardFormImage.color = Color.clear;
        }

        bonusImage.sprite = card.ButtonImage;
        bonusTitleText.text = LocalizationSettings.StringDatabase.GetLocalizedString(card.ButtonText);

        // Building description: an optional "<destination>: <income>" line, then the localized
        // "<ButtonText>_description".
        if(card is BuildingCard || card is BuildingCardWithEvent)
        {
            var buildingCard = (BuildingCard)card;
            bonusDescriptionText.text = string.Empty;
            // destination is tested by Unity object truthiness, so a missing or destroyed object
            // counts as absent.
            if (buildingCard.income != null && buildingCard.destination)
            {
                bonusDescriptionText.text = LocalizationSettings.StringDatabase.GetLocalizedString(buildingCard.destination.name);
                bonusDescriptionText.text += ": " + buildingCard.income.ToString() + "\n";
            }

            bonusDescriptionText.text += LocalizationSettings.StringDatabase.GetLocalizedString(card.ButtonText + "_description");
        }
        else if (card is DialogCard && card.ButtonText == "Virus")
        {
            bonusDescriptionText.text = "";
        }
        else
        {
            
            bonusDescriptionText.text = LocalizationSettings.StringDatabase.GetLocalizedString(card.ButtonText + "_description");
        }
            
        this.card = card;
        deckPanel = panel;

        transform.DOScale(1, 0.5f);
       
    }

    public Card GetCard()
    {
        return card;
    }
}
