/*
 * A card asset that, when played, hands its quick text event to TextGameEventController and
 * supplies its localized title.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

[CreateAssetMenu(fileName = "QuickEventCard", menuName = "Technotopia/QuickEventCard")]
public class QuickEventCard : Card
{
    [SerializeField] private QuickTextGameEvent quickGameEvent;

    /// <summary>
    /// Plays the card first, then tells the clicked button to move on with Next(false).
    /// </summary>
    public override void OnClick(CardUI cardButton)
    {
        OnClick();
        cardButton.Next(false);
    }

    public override void OnClick()
    {
        TextGameEventController.Instance.PlayQuickEvent(quickGameEvent);
    }

    public override void SetTextAction(System.Action<string> textAction)
    {
        textAction(LocalizationSettings.StringDatabase.GetLocalizedString(ButtonText));
    }

    /// <summary>
    /// Derives both the localization key and the event asset from this asset's name. The event is
    /// loaded from Resources under GameEvents/QuickTextGameEvents.
    /// </summary>
    void GetData()
    {
        ButtonText = "QuickEventTitle_" + this.name;
        quickGameEvent = Resources.Load<QuickTextGameEvent>("GameEvents/QuickTextGameEvents/" + this.name);
    }
}
