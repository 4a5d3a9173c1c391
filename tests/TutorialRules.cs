/*
 * Builds small tutorial scenes by hand with Make and checks them through Player. In the first
 * test, a TutorialController runs two game-value parts, and the screen text changes as each value
 * reaches its target. In the second test, a TutorialHint is hidden and then shown again, and its
 * text must come back fully opaque. Each test body runs only when Isolated.Fork returns false.
 * Player.Wait gives the scene time to react between changes.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.SceneBuilding;

/// <summary>The rule the tutorial rests on: a task part completes at its target, then the next part shows.</summary>
public class TutorialRules
{
    [Fact]
    public void ATaskPartCompletesAtItsTargetAndTheNextPartFollows()
    {
        if (Isolated.Fork(this)) return;
        var first = ScriptableObject.CreateInstance<GameValue>();
        var second = ScriptableObject.CreateInstance<GameValue>();
        Player.Build(() =>
        {
            var canvas = Make("Canvas", null, typeof(UnityEngine.UI.GraphicRaycaster));
            Make("View", canvas.transform, typeof(TutorialView)).GetComponent<TutorialView>().Views();
            // The parts run in list order: First completes when its value reaches 3, then Second
            // completes when its value reaches 1.
            Make("Tutorial", null, typeof(TutorialController)).GetComponent<TutorialController>()
                .Set("IsTutorialPass", ScriptableObject.CreateInstance<GameValue>())
                .Set("tutorialParts", new TutorialPart[] {
                    new TutorialPartGameValue().Set("target", first).Set("textKey", "First").Set("targetValue", 3f),
                    new TutorialPartGameValue().Set("target", second).Set("textKey", "Second").Set("targetValue", 1f) }.ToList());
        });
        Player.Wait(1);
        // A value of 2 is still under the target of 3, so First must stay on screen.
        first.Set(2);
        Player.Wait(1);
        Assert.Contains("\"First\"", Player.Screen());

        first.Set(3);
        Player.Wait(1);
        Assert.Contains("\"Second\"", Player.Screen());
        second.Set(1);
        Player.Wait(1);
        // After the last part completes, its text no longer appears on the screen.
        Assert.DoesNotContain("\"Second\"", Player.Screen());
    }

    [Fact]
    public void AHintShownAgainAfterItWasHiddenShowsItsText()
    {
        if (Isolated.Fork(this)) return;
        GameObject hint = null;
        Player.Build(() => // as the tutorial scene makes it
        {
            hint = Make("Hint", Make("Canvas").transform, typeof(UnityEngine.UI.Image), typeof(TutorialHint));
            Make("Text", hint.transform, typeof(TMPro.TextMeshProUGUI));
            // The hint is wired the same way the tutorial scene wires it, with its image set on
            // the component.
            hint.GetComponent<TutorialHint>().Set("hintImage", hint.GetComponent<UnityEngine.UI.Image>());
        });
        hint.GetComponent<TutorialHint>().HideHint();
        Player.Wait(2);
        // After two seconds, hiding has deactivated the hint object.
        Assert.False(hint.activeSelf);
        hint.GetComponent<TutorialHint>().ShowHint();
        Player.Wait(2);
        // An alpha of 1 means the text is fully opaque again after the hint was hidden.
        Assert.Equal(1, hint.GetComponentInChildren<TMPro.TextMeshProUGUI>().color.a);
    }
}
