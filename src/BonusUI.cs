/*
 * Fills one bonus option's images and texts from either a BonusAsset or a Card, then scales it in
 * from zero over half a second and marks it ready when the tween ends. Descriptions come from the
 * localization table under the title key plus a description suffix. On the card path the option's
 * height is also resized to fit the description text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class BonusUI : MonoBehaviour
{
    [SerializeField] protected Image bonusBackImage; 
    [SerializeField] protected Image bonusCardFormImage; 
    [SerializeField] protected Image bonusImage;
    [SerializeField] protected TextMeshProUGUI bonusTitleText;
    [SerializeField] protected TextMeshProUGUI bonusDescriptionText;

    protected BonusAsset bonusAsset;
    protected Card card;
    
    /// <summary>
    /// Set true when the scale-in tween completes; nothing here resets it.
    /// </summary>
    protected bool isReadyToInterract;

    /// <summary>
    /// Recorded only on the card path, once the scale-in completes.
    /// </summary>
    protected float startYPos;

    public void ShowBonus(BonusAsset bonus)
    {
        // Starts at zero scale so the DOScale tween grows it in.
        transform.localScale = Vector3.zero;

        bonusImage.sprite = bonus.BonusSprite;
        bonusTitleText.text = UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(bonus.BonusTitleKey);
        bonusDescriptionText.text = UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(bonus.BonusTitleKey + "_description");

        bonusAsset = bonus;
        
        transform.DOScale(1, 0.5f).OnComplete(() => {isReadyToInterract = true;});
    }
    
    public void ShowBonus(Card card)
    {
        transform.localScale = Vector3.zero;
        bonusBackImage.sprite = card.CardBackSprite;

        RectTransform deltaRectTransform = GetComponent<RectTransform>();
        // Base card size; the height is later grown by the description's height.
        Vector2 startDelta = new Vector2(226, 293);
 
        // A zero-duration tween applies the size immediately.
        deltaRectTransform.DOSizeDelta(startDelta, 0);
        if (card.CardFormSprite)
        {
            bonusCardFormImage.sprite = card.CardFormSprite;
        }
        else
        {
            // Without a form sprite, the form image is made fully transparent.
            bonusCardFormImage.color = Color.clear;
        }

        bonusImage.sprite = card.ButtonImage;
        bonusTitleText.text = UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(card.ButtonText);

        // An exact BuildingCard, or any BuildingCardWithEvent, gets the destination and income
        // line; the cast below requires BuildingCardWithEvent to derive from BuildingCard.
        if (card.GetType() == typeof(BuildingCard) || card is BuildingCardWithEvent)
        {
            var buildingCard = (BuildingCard)card;
            bonusDescriptionText.text = string.Empty;
            // The line is added only when both income and destination are set, as the localized
            // destination name, a colon, the income and a newline.
            if (buildingCard.income != null && buildingCard.destination)
            {
                bonusDescriptionText.text =
                    UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(buildingCard.destination.name);
                bonusDescriptionText.text += ": " +
                                             buildingCard.income.ToString() + "\n";
            }

            bonusDescriptionText.text +=
                UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(
                    card.ButtonText + "_description");
        }
        else
        {
            bonusDescriptionText.text =
                UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(
                    card.ButtonText + "_description");
        }

        this.card = card;
        // Forces a layout pass so the description's sizeDelta reflects the new text before it is
        // measured.
        Canvas.ForceUpdateCanvases();
        // For example, a description 100 units tall makes the height 293 + 100 - 30 = 363.
        startDelta.y += bonusDescriptionText.GetComponent<RectTransform>().sizeDelta.y - 30;
        deltaRectTransform.DOSizeDelta(startDelta, 0);
        
        transform.DOScale(1, 0.5f).OnComplete(() =>
        {
            startYPos = transform.position.y;
            isReadyToInterract = true;
        });
    }
}
