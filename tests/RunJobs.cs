/*
 * Tests a run end to end by handing command scripts to a GameRun, each script beginning with
 * NewRun, which goes from boot through the main menu's new run and the intro into the run. Then
 * appends a test's commands and a closing quit. Screens cuts the output into one string per screen
 * dump, so in a Then script the intro fills the first two screens and the test's own screens start
 * at index 2. Save reads the run's -1.save as JSON, whose values are themselves JSON strings, so
 * tests compare saves between starts of the same GameRun.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>A run's jobs, tried through the start command as a new user would: a new run from the main menu.</summary>
public class RunJobs
{
    /// <summary>From the start to the run: the main menu's new run, then the intro (comics skipped, boot lines, start dialog).</summary>
    static readonly string[] NewRun = { "wait 10", "click Canvas/Disclaimer/Window/Accept", "click Canvas/Menu/NewRun", "click Canvas/AcceptWindow/Yes",
        "wait 1", "screen", "key Escape", "wait 16", "screen", "wait 3", "mouse 0", "wait 1", "mouse 0", "wait 1", "mouse 0", "wait 6" };

    static string[] Then(params string[] commands) => NewRun.Concat(commands).Append("quit").ToArray();

    static string[] Screens(string output) => output.Split("Achievements\n").Skip(1).ToArray();

    static JObject Save(GameRun game) => JObject.Parse(File.ReadAllText(Path.Combine(game.SavesFolder, "-1.save")));

    [Fact]
    public void NewRunGoesThroughTheIntroIntoTheRunAndDropsTheIntroFromTheSceneList()
    {
        using var game = new GameRun();
        // Screens 0 and 1 are NewRun's comics and boot lines; screen 2 is the run itself.
        var screens = Screens(game.Run(Then("screen")));
        Assert.Contains("Text \"Comics_1\"", screens[0]);
        Assert.Contains("Line4 \"StartScreen_InitText_4_0\"", screens[1]);
        Assert.Contains("MainBuilding(Clone)", screens[2]);
        // After the intro the scene list holds only the run, the menu and the meta scene.
        Assert.Equal("[\"GamePlay\",\"MainMenu\",\"MetaProgression\"]", (string)Save(game)["Scene"]);
    }

    [Fact]
    public void ActionDialogAndQuickEventCardsPlayFromTheHand()
    {
        using var game = new GameRun();
        // Plays two cards from the hand, clicks through the dialog that follows with its first and
        // second buttons, then plays a card that opens a quick event, with dumps before and after
        // its solution.
        var screens = Screens(game.Run(Then("click Canvas/Cards/Card1", "click Canvas/Cards/Card2", "wait 2", "mouse 0", "wait 1", "mouse 0", "wait 1",
            "click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)", "wait 1", "click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)#2", "wait 1", "click Canvas/Cards/Card1", "wait 2", "screen",
            "click Canvas/EventPanel/PanelRoot/Content/Solution(Clone)", "wait 2", "screen")));
        // The values shown after the dialog and the first card has been played.
        Assert.Contains("Elite \"105\"", screens[2]);
        Assert.Contains("Gover \"102\"", screens[2]);
        Assert.Contains("EventText(Clone) \"The city celebrates.\"", screens[2]);
        Assert.Contains("Everyone had a good time.", screens[3]);
    }

    [Fact]
    public void EscapePausesAndThePauseMenuLeavesForTheMainMenu()
    {
        using var game = new GameRun();
        // Dumps with the game paused, then resumed, then back in the main menu after the pause
        // menu's confirmation.
        var screens = Screens(game.Run(Then("key Escape", "screen", "key Escape", "screen", "key Escape",
            "click Canvas/PausePanel/PanelRoot/MainMenu", "click Canvas/PausePanel/Confirmation/Yes", "wait 2", "screen")));
        Assert.Contains("Continue [button]", screens[2]);
        Assert.DoesNotContain("Continue [button]", screens[3]);
        Assert.Contains("NewRun [button]", screens[4]);
    }

    [Fact]
    public void LeavingAndStartingAgainRestoresTheRun()
    {
        using var game = new GameRun();
        var left = Screens(game.Run(Then("click Canvas/Cards/Card0", "wait 0.1", "mouse 0 1 0", "wait 1",
            "click Canvas/Cheats/CheatCards/CheatCard(Clone)#2", "wait 0.1", "mouse 0 1 1", "wait 1", "screen")))[2]; // a factory beside the house makes a garden
        // The save as left by the first start, kept to compare with the one the second start
        // writes.
        var save = Save(game);
        Assert.Contains("\"Main\"", (string)save["TaskManagerTaskLine"]);
        // A second start over the same folders boots to the menu, and Play continues the saved
        // run.
        var back = Screens(game.Run("wait 10", "click Canvas/Menu/Play", "wait 3", "screen", "quit"))[0];
        foreach (var shown in new[] { "House(Clone)", "Bus \"104\"", "text \"Festival\"", "text \"Grant\"", "text \"Meet the mayor\"", "Reach business: 104/150" })
            Assert.Contains(shown, back);
        // The garden shows that the cheat card's placement beside the house took effect before
        // leaving.
        Assert.Contains("Garden(Clone)", left);
        foreach (var kept in new[] { "text \"", "Gray(Clone)", "Garden(Clone)" }) // the same card texts, map and gardens
            Assert.Equal(left.Split("\n").Count(l => l.Contains(kept)), back.Split("\n").Count(l => l.Contains(kept)));
        // Continuing rewrites the save with the same scene list, tasks, plans and decks that it
        // held before.
        foreach (var key in new[] { "Scene", "TaskManagerTaskLine", "BuildingProgresSaverConstructionPlan", "BuildingProgresSaverDeckSaver", "TextGameEventControllerSaveLoaderDeck" })
            Assert.Equal(save[key], Save(game)[key]);
    }

    [Fact]
    public void ANewRunOverARecordedOneStartsFresh()
    {
        using var game = new GameRun();
        Assert.Contains("House(Clone)", Screens(game.Run(Then("click Canvas/Cards/Card0", "wait 0.1", "mouse 0 1 0", "wait 1", "screen")))[2]);
        // NewRun over the recorded run, with its own dump appended, falls at index 2 after the
        // intro's two.
        var fresh = Screens(game.Run(NewRun.Append("screen").Append("quit").ToArray()))[2];
        Assert.DoesNotContain("House(Clone)", fresh);
        Assert.Contains("Bus \"100\"", fresh);
        // The new run's scene list is the same as that of any first run.
        Assert.Equal("[\"GamePlay\",\"MainMenu\",\"MetaProgression\"]", (string)Save(game)["Scene"]);
    }
}
