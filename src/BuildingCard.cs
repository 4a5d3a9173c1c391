/*
 * A card that, when clicked, hands its ConstructionPlan to BuildingAdjuster together with a
 * callback. When the building is placed at a world position, the callback adds income to
 * destination, shows the gain on screen, deals the next card with end of turn set and raises
 * OnBuild. The label is either the localized ButtonText, refreshed on locale change, or the text
 * of the income value, refreshed whenever income notifies this listener.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

[CreateAssetMenu(fileName = "Card", menuName = "Technotopia/Card/Building", order = 1)]
public class BuildingCard : Card, IGameValueListener
{
    public ConstructionPlan plan;
    [SerializeField]
    public GameValue income;
    [SerializeField]
    public GameValue destination;

    public event Action OnBuild;

    Action<string> onChangeText;
    internal static void Create(ConstructionPlan constructionPlan)
    {

    }

    public void CreateDeepCopy(string newTextKeyFormat, string newFileNameFormat)
    {

    }

    public override void OnClick(CardUI cardButton)
    {
        // This lambda runs only when BuildingAdjuster invokes it with the placed position.
        // Next(true) replaces this card in the hand and also throws the end-of-turn trigger.
        Action<Vector3> move = position => {
            TryAddResourse(position);
            cardButton.Next(true);
            OnBuild?.Invoke();
        };
        BuildingAdjuster.SelectBuilding(plan, move);
    }

    public override void OnReset()
    {
        BuildingAdjuster.ResetBuilding();
    }

    public override void SetTextAction(Action<string> textAction)
    {
        onChangeText = textAction;

        Subscribe();

        SetText();
    }

    protected virtual void TryAddResourse(Vector3 position)
    {
        // Unsubscribe clears onChangeText and drops both the income and locale subscriptions, so a
        // placed card stops writing to the label. A later SetTextAction call subscribes again.
        Unsubscribe();
        if (destination != null && income != null)
        {
            destination.Add(income.Get());
            // income.Get() is read again after Add, so the popup shows the income amount, not
            // destination's new total.
            UIIncomeVisualizator.Instance.VisualizeIncomeGameValue(Camera.main.WorldToScreenPoint(position), destination, income.Get());
        }
    }

    private void Subscribe()
    {
        if (ButtonText != null)
        {
            // Removing before adding leaves exactly one handler registered, even when
            // SetTextAction runs repeatedly for this card.
            LocalizationSettings.SelectedLocaleChanged -= Call;
            LocalizationSettings.SelectedLocaleChanged += Call;
        }
        else
        {
            if (income != null)
            {
                // Income is watched only when there is no ButtonText, because only then does the
                // label show the income value.
                income.Subscribe(this);
            }
        }
    }

    private void Unsubscribe()
    {
        onChangeText = null;

        if (income != null)
        {
            income.Unsubscribe(this);
        }

        LocalizationSettings.SelectedLocaleChanged -= Call;
    }

    public void Call(GameValue a)
    {
        SetText();
    }

    public void Call(Locale a)
    {
        SetText();
    }

    private void SetText()
    {
        if (onChangeText == null)
        {
            return;
        }

        // The label uses the localized ButtonText first, then income.ToString(), and otherwise an
        // empty string.
        var text = ButtonText != null ? LocalizationSettings.StringDatabase.GetLocalizedString(ButtonText) : income != null ? income.ToString() : "";

        onChangeText?.Invoke(text);
    }
}
