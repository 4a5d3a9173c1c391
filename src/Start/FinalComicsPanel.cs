/*
 * The final comic, a panel of the game-play scene for its builder to make: SecondComicsHardcodePanel
 * with its two comic pages, the caption box and the credits, hidden until ShowFinalComics plays them;
 * at their end EndGame shows the scene's EndGamePanel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.SceneBuilding;

public static class FinalComicsPanel
{
    public const float CreditsSeconds = 30;

    /// <summary>Makes the panel under the canvas, whose object must hold a MonoBehaviour for PanelQueue.</summary>
    public static SecondComicsHardcodePanel Build(Transform canvas)
    {
        var panel = Make("FinalComics", canvas, typeof(Image), typeof(SecondComicsHardcodePanel));
        panel.GetComponent<Image>().enabled = false;
        var page1 = Make("Page1", panel.transform, typeof(Image), typeof(Animator));
        var page2 = Make("Page2", panel.transform, typeof(Image), typeof(Animator));
        var captions = Make("Captions", panel.transform, typeof(Image));
        var text = Make("Text", captions.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        var credits = Make("Credits", panel.transform, typeof(Animation));
        credits.GetComponent<Animation>().clipLength = CreditsSeconds;
        Make("Text", credits.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "Credits";
        foreach (var hidden in new[] { page1, page2, captions, credits }) hidden.SetActive(false);
        return panel.GetComponent<SecondComicsHardcodePanel>()
            .Set("animator1", page1.GetComponent<Animator>())
            .Set("animator2", page2.GetComponent<Animator>())
            .Set("textBox", text)
            .Set("textKeys", new[] { "FinalComics_1", "FinalComics_2", "FinalComics_3", "FinalComics_4", "FinalComics_5" })
            .Set("credits", credits.GetComponent<Animation>());
    }
}
