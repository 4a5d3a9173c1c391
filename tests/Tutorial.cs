/*
 * Plays the tutorial end to end in a game run driven by a script of commands. The script accepts
 * the disclaimer and opens the tutorial. It places cards, presses W, Q and Space, answers the
 * dialog, places more cards, and clicks the hint. Each "screen" command dumps the screen, and the
 * checks read the tutorial texts from those dumps. At the end the save file is checked for the
 * passed flag.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The tutorial from the main menu's button, through the start command.</summary>
public class Tutorial
{
    /// <summary>The hand is shuffled, so each cell is tried with each card; a middle click drops a card that did not fit.</summary>
    static IEnumerable<string> Build(params (int x, int y)[] cells) =>
        cells.SelectMany(c => new[] { "Card0", "Card1", "Card2" }.SelectMany(card => new[] { "click Canvas/Cards/" + card, $"mouse 0 {c.x} {c.y}", "wait 0.5", "mouse 2" }));

    [Fact]
    public void TheTutorialRunsEveryPartAndReturnsToTheMenuPassed()
    {
        using var game = new GameRun();
        var commands = new List<string> { "wait 10", "click Canvas/Disclaimer/Window/Accept", "click Canvas/Menu/TutorialMenu/Tutorial", "wait 2" };
        commands.AddRange(Build((1, 0), (2, 0), (2, 1)));
        commands.Add("screen");
        commands.AddRange(Enumerable.Repeat(new[] { "key W", "wait 0.2" }, 5).SelectMany(c => c));
        commands.AddRange(Enumerable.Repeat(new[] { "key Q", "wait 0.2" }, 10).SelectMany(c => c));
        commands.Add("wait 1");
        commands.AddRange(Enumerable.Repeat(new[] { "key Space", "wait 1" }, 12).SelectMany(c => c));
        commands.AddRange(new[] { "click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)", "wait 1" });
        commands.Add("screen");
        commands.AddRange(Build((2, 2), (1, 2), (3, 2), (0, 2), (2, 3), (1, 3)));
        commands.AddRange(new[] { "wait 2", "screen", "click Canvas/Hint", "wait 3", "screen", "quit" });
        // Splitting on "Achievements\n" leaves the text before it in screens[0], so screens[1] to
        // screens[4] match the four dumps in order.
        var screens = game.Run(commands.ToArray()).Split("Achievements\n");

        Assert.Contains("text \"Tutorial_MoveCamera\"", screens[1]);
        Assert.Contains("text \"Tutorial_NextDay\"", screens[2]);
        Assert.Contains("Text \"Tutorial_Hint\"", screens[3]);
        // The last dump is taken after quitting the tutorial, and NewRun shows the main menu is
        // back.
        Assert.Contains("NewRun", screens[4]);
        // The regex needs a TutorialPassed key followed by a 1 on the same line of the save.
        Assert.Matches("\"TutorialPassed[^\\n]*1", File.ReadAllText(Path.Combine(game.SavesFolder, "-1.save")));
    }
}
