/*
 * The meta progression scene, loaded after each run: the pending end dialog, the completed quests per
 * faction, the last run's events, the faction scores counted up into their circles and the unlocked
 * meta bonuses, then the button that goes on to the next scene.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.SceneBuilding;

/// <summary>
/// Builds the meta progression scene: quest progress, last run events, the faction circles with
/// bonuses, and a dialog panel.
/// </summary>
public static class MetaProgressionScene
{
    public const string Name = "MetaProgression";

    /// <summary>
    /// Index i of this array is shared by the quest task lines, the score and meta values, the
    /// circles and their texts. The Zip below also pairs it with a field suffix: Business with BUS,
    /// Elite with ELITE, Government with GOV, Worker with WORK.
    /// </summary>
    static readonly string[] Factions = { "Business", "Elite", "Government", "Worker" };
    /// <summary>
    /// Each faction column gets this many task images, Task1 to Task4.
    /// </summary>
    const int TasksPerLine = 4;

    public static void Build()
    {
        var canvas = Make("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).transform;
        // The Prefabs holder is inactive, so the bonus prefab made under it never shows by itself.
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);

        var quests = Make("QuestProgress", canvas, typeof(QuestProgressView)).GetComponent<QuestProgressView>();
        var questContent = Make("Content", quests.transform).transform;
        // The quest content starts 2000 units down.
        questContent.localPosition = new Vector3(0, -2000, 0);
        quests.Set("contentTransform", questContent)
            .Set("taskLineToShow", Factions.Select(f => Resources.Load<TaskLine>("Quests/Quests" + f)).ToArray());
        // Each pass builds one column and sets two fields by composed name, for example
        // taskImagesBUS and textsBUS, each column with a single text.
        foreach (var (faction, field) in Factions.Zip(new[] { "BUS", "ELITE", "GOV", "WORK" }))
        {
            var column = Make(faction, questContent).transform;
            quests.Set("taskImages" + field, Enumerable.Range(1, TasksPerLine)
                    .Select(i => Make("Task" + i, column, typeof(Image)).GetComponent<Image>()).ToArray())
                .Set("texts" + field, new[] { Make("Text", column, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>() });
        }

        var events = Make("LastRunEvents", canvas, typeof(LastRunEventsView)).GetComponent<LastRunEventsView>();
        var eventContent = Make("Content", events.transform).transform;
        // The event content starts 2000 units down, like the quest content.
        eventContent.localPosition = new Vector3(0, -2000, 0);
        var scroll = Make("Scroll", eventContent, typeof(ScrollRect)).GetComponent<ScrollRect>();
        // Only one ShowedEventView is made, and it is the single entry of showedEventViews.
        var eventView = Make("Event", scroll.transform, typeof(ShowedEventView)).GetComponent<ShowedEventView>().Views();
        var eventsContinue = Make("Continue", events.transform, typeof(Image), typeof(Button)).transform;
        // This Continue button calls LastRunEventsView.Continue. It is separate from the
        // ButtonSceneMove Continue under MetaProgression.
        eventsContinue.GetComponent<Button>().onClick.AddPersistentListener(events, "Continue");
        eventsContinue.localPosition = new Vector3(0, -200, 0);
        events.Set("contentTransform", eventContent)
            .Set("stripes", Make("Stripes", eventContent, typeof(Image)).GetComponent<Image>())
            .Set("showedEventViews", new[] { eventView })
            .Set("buttonTransform", eventsContinue)
            .Set("scrollRect", scroll);

        var ui = Make("MetaProgression", canvas, typeof(MetaProgressionUI)).GetComponent<MetaProgressionUI>();
        var leaders = Make("FractionLeaders", ui.transform).transform;
        leaders.localPosition = new Vector3(0, -250, 0);
        // One filled Image per faction, in Factions order. Each starts at fillAmount 0, so the
        // circles begin empty.
        var circles = Factions.Select(f => Make(f, leaders, typeof(Image)).GetComponent<Image>()).ToArray();
        foreach (var circle in circles)
        {
            circle.type = Image.Type.Filled;
            circle.fillAmount = 0;
        }
        var bonusPrefab = Make("Bonus", prefabs.transform, typeof(BonusUI)).GetComponent<BonusUI>().Views();
        // This button's own ButtonSceneMove.Move is the listener for its click.
        var next = Make("Continue", ui.transform, typeof(Image), typeof(Button), typeof(ButtonSceneMove)).transform;
        next.GetComponent<Button>().onClick.AddPersistentListener(next.GetComponent<ButtonSceneMove>(), "Move");
        next.localPosition = new Vector3(0, -200, 0);
        ui.Set("FractionLeadersRoot", leaders)
            .Set("fillCircles", circles)
            .Set("texts", circles.Select(c => Make("Score", c.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()).ToArray())
            .Set("buttonTransform", next)
            .Set("gameValuesToCollect", Factions.Select(f => Resources.Load<GameValue>("GameValues/LevelValues/Score/Score" + f)).ToArray())
            .Set("metaScores", Factions.Select(f => Resources.Load<GameValue>("GameValues/MetaValues/Meta" + f)).ToArray())
            .Set("animationValues", new[] { 0f, 50f, 100f, 200f, 400f })
            .Set("metaProgressionBonusAssets", Resources.LoadAll<MetaProgressionBonusAsset>("MetaBonuses"))
            .Set("bonusRootTransform", Make("Bonuses", ui.transform).transform)
            .Set("bonusPrefab", bonusPrefab)
            .Set("metaDialogHolder", Resources.Load<MetaDialogHolder>("Dialogs/MetaDialogHolder"))
            .Set("progressView", quests)
            .Set("lastRunEvents", events);

        var dialog = Make("Dialog", canvas, typeof(Image), typeof(DialogController));
        // The clear image with raycastTarget off covers the dialog area without catching pointer
        // clicks.
        dialog.GetComponent<Image>().color = Color.clear;
        dialog.GetComponent<Image>().raycastTarget = false;
        var panel = Make("DialogPanel", dialog.transform, typeof(DialogPanel)).GetComponent<DialogPanel>();
        // The panel is placed at y -600 and starts hidden.
        panel.transform.position = new Vector3(0, -600, 0);
        panel.Set("replicaText", Make("Replica", panel.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>())
            .Set("speakerImages", new[] { "Speaker1", "Speaker2" }.Select(s => Make(s, panel.transform, typeof(Image)).GetComponent<Image>()).ToArray())
            .Set("choiseButtons", new[] { "Choice1", "Choice2" }.Select(c => Make(c, panel.transform, typeof(TextMeshProUGUI), typeof(Button)).GetComponent<TextMeshProUGUI>()).ToArray())
            .Views();
        panel.gameObject.SetActive(false);
        dialog.GetComponent<DialogController>().Set("dialogPanel", panel);
    }
}
