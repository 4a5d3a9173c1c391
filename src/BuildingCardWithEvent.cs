/*
 * Extends the building card so that after the base income step runs on placement, its onBuild
 * event is activated. Each AddCard among that event's results is then shown as a card popup at the
 * building's screen position, and other result types are ignored.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

[CreateAssetMenu(fileName = "Card", menuName = "Technotopia/Card/BuildingCardWithEvent", order = 1)]
public class BuildingCardWithEvent : BuildingCard
{
    [OdinSerialize]
    private SimpleEvent onBuild;

    protected override void TryAddResourse(Vector3 position)
    {
        base.TryAddResourse(position);
        onBuild?.Activate();
        if (onBuild != null && onBuild.GetEventResults().Count > 0)
        {
            foreach (EventResult result in onBuild.GetEventResults())
            {
                // This is an exact type comparison, so results whose type derives from AddCard are
                // not shown.
                if (result.GetType() == typeof(AddCard))
                {
                    var addCard = (AddCard)result;
                    UIIncomeVisualizator.Instance.VisualizeIncomeCard(Camera.main.WorldToScreenPoint(position), null, addCard.Card);
                }
            }
        }
    }
}
