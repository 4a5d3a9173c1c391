/*
 * A card asset that, when played, starts its dialog through DialogController and activates each
 * configured event result. It also supplies its localized button text.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

[CreateAssetMenu(fileName = "DialogCard", menuName = "Technotopia/DialogCard")]
public class DialogCard : Card
{
    [SerializeField] private DialogPart dialog;
    [SerializeField] private System.Collections.Generic.List<EventResult> onCardPlayed = new System.Collections.Generic.List<EventResult>();

    private System.Action<string> onChangeText;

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
        DialogController.Instance.StartDialog(dialog);
        onCardPlayed.ForEach(er => er.Activate());
    }

    /// <summary>
    /// Looks up ButtonText as a key in the localization string database and passes the text to the
    /// callback once.
    /// </summary>
    public override void SetTextAction(System.Action<string> textAction)
    {
        textAction(LocalizationSettings.StringDatabase.GetLocalizedString(ButtonText));
    }
}
