using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The tutorial from the main menu's button, through the start command.</summary>
public class Tutorial
{
    static IEnumerable<string> Build(string card, int x, int y) => new[] { "click Canvas/Cards/" + card, $"mouse 0 {x} {y}", "wait 1" };

    [Fact]
    public void J21_TheTutorialRunsEveryPartAndReturnsToTheMenuPassed()
    {
        using var game = new GameRun();
        var commands = new List<string> { "wait 10", "click Canvas/Disclaimer/Window/Accept", "click Canvas/Menu/TutorialMenu/Tutorial", "wait 2" };
        commands.AddRange(Build("Card0", 1, 0).Concat(Build("Card0", 2, 0)).Concat(Build("Card0", 2, 1)));
        commands.Add("screen");
        commands.AddRange(Enumerable.Repeat(new[] { "key W", "wait 0.2" }, 5).SelectMany(c => c));
        commands.AddRange(Enumerable.Repeat(new[] { "key Q", "wait 0.2" }, 10).SelectMany(c => c));
        commands.Add("wait 1");
        commands.AddRange(Enumerable.Repeat(new[] { "key Space", "wait 1" }, 12).SelectMany(c => c));
        commands.Add("screen");
        commands.AddRange(Build("Card1", 2, 2).Concat(Build("Card2", 1, 2)));
        commands.AddRange(new[] { "wait 2", "screen", "click Canvas/Hint", "wait 3", "screen", "quit" });
        var screens = game.Run(commands.ToArray()).Split("Achievements\n");

        Assert.Contains("text \"Tutorial_MoveCamera\"", screens[1]);
        Assert.Contains("text \"Tutorial_NextDay\"", screens[2]);
        Assert.Contains("Text \"Tutorial_Hint\"", screens[3]);
        Assert.Contains("NewRun", screens[4]);
        Assert.Matches("\"TutorialPassed[^\\n]*1", File.ReadAllText(Path.Combine(game.SavesFolder, "-1.save")));
    }
}
