/*
 * A card asset that, when clicked, fires its OnCardActivated event and then tells the clicked
 * CardUI to deal its next card. Its label is the localized ButtonText, sent through the callback
 * that the UI supplies.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

[CreateAssetMenu(fileName = "ActionCard", menuName = "Technotopia/Card/Action")]
public class ActionCard : Card
{
    private Action<string> onChangeText;

    [OdinSerialize, NonSerialized]
    public SimpleEvent OnCardActivated = new SimpleEvent();

    public override void OnClick(CardUI cardButton)
    {
        OnCardActivated.Activate();
        cardButton.Next();
    }

    public override void SetTextAction(Action<string> textAction)
    {
        onChangeText = textAction;

        SetText();
    }

    private void SetText()
    {
        if (onChangeText == null)
        {
            return;
        }

        // A null ButtonText produces an empty label and skips the localization lookup.
        var text = ButtonText != null ? LocalizationSettings.StringDatabase.GetLocalizedString(ButtonText) : "";

        onChangeText?.Invoke(text);
    }
}
