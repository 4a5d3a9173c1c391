/*
 * The intro between the main menu and a run, named by the first Scenes/Default asset: the first
 * comics on run 0, the typed boot lines, the OS icon and the start dialog, then the next scene.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.SceneBuilding;

/// <summary>
/// Builds the intro scene from nothing. Each object comes from Make, and each component field is
/// wired by passing its name as a string to Set.
/// </summary>
public static class IntroBuilder
{
    public const string Name = "Intro";

    public static void Build()
    {
        Make("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem));
        var canvas = Make("Canvas", null, typeof(Canvas));

        var comics = Make("Comics", canvas.transform, typeof(FirstComicsHardcodePanel));
        // Three pages named Page1 to Page3. Index 0 feeds animator1, index 1 feeds animator2 and
        // index 2 feeds animator3.
        var pages = Enumerable.Range(1, 3).Select(i => Make("Page" + i, comics.transform, typeof(Animator))).ToArray();
        // The text sits under its own TextBox object, so hiding textBox's parent hides the box and
        // the text together.
        var textBox = Make("Text", Make("TextBox", comics.transform).transform, typeof(TextMeshProUGUI));
        // Range(0, 8) gives eight keys, Comics_0 through Comics_7. The Borders object made here is
        // found again later by its name.
        comics.GetComponent<FirstComicsHardcodePanel>()
            .Set("textKeys", Enumerable.Range(0, 8).Select(i => "Comics_" + i).ToArray())
            .Set("animator1", pages[0].GetComponent<Animator>()).Set("animator2", pages[1].GetComponent<Animator>()).Set("animator3", pages[2].GetComponent<Animator>())
            .Set("textBox", textBox.GetComponent<TextMeshProUGUI>()).Set("borders", Make("Borders", comics.transform));
        // Every page starts hidden with its Animator disabled.
        foreach (var page in pages) { page.GetComponent<Animator>().enabled = false; page.SetActive(false); }
        textBox.transform.parent.gameObject.SetActive(false);
        // Find looks up the child by name, so it reaches the same Borders object that was passed
        // as borders.
        comics.transform.Find("Borders").gameObject.SetActive(false);

        var dialogs = Make("Dialog", canvas.transform, typeof(Image), typeof(DialogController));
        var panel = Make("DialogPanel", dialogs.transform, typeof(DialogPanel)).GetComponent<DialogPanel>().Views();
        panel.Set("speakerImages", new[] { Make("Speaker0", panel.transform, typeof(Image)).GetComponent<Image>() });
        dialogs.GetComponent<DialogController>().Set("dialogPanel", panel);
        // The panel is placed at y -600 and then hidden.
        panel.transform.position = new Vector3(0, -600, 0);
        panel.gameObject.SetActive(false);

        var lines = Make("BootLines", canvas.transform);
        // Range(0, 5) makes five boot lines, Line0 to Line4, under BootLines. OSIcon and Loading
        // are made directly under the canvas.
        var view = Make("Intro", canvas.transform, typeof(MainMenuHardcodeAnimationView)).GetComponent<MainMenuHardcodeAnimationView>()
            .Set("mainMenuLoadingTexts", Enumerable.Range(0, 5).Select(i => Make("Line" + i, lines.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()).ToArray())
            .Set("OSIcon", Make("OSIcon", canvas.transform, typeof(Image)).GetComponent<Image>())
            .Set("loadingText", Make("Loading", canvas.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>())
            .Set("startDialog", Resources.Load<DialogPart>("DialogParts/Start"))
            .Set("comics", comics.GetComponent<FirstComicsHardcodePanel>())
            .Set("runIndex", Resources.Load<GameValue>("GameValues/RunIndex"))
            .Views();
        // GetComponentInChildren searches only the Intro object and its children. OSIcon hangs
        // under the canvas instead, so its colour is not the one cleared here.
        view.GetComponentInChildren<Image>().color = Color.clear;
    }
}
