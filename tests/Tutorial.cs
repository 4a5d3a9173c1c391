using System.Linq;
using Xunit;

/// <summary>The tutorial from the main menu's button, through the start command.</summary>
public class Tutorial
{
    [Fact]
    public void J21_TheTutorialRunsItsPartsFromTheMenuButton()
    {
        using var game = new GameRun();
        var screen = game.Run("wait 10", "click Canvas/Disclaimer/Window/Accept", "click Canvas/Menu/TutorialMenu/Tutorial", "wait 2",
            "click Canvas/Cards/Card0", "mouse 0 1 0", "wait 1", "screen",
            "click Canvas/Cards/Card0", "mouse 0 2 0", "wait 1", "click Canvas/Cards/Card0", "mouse 0 2 1", "wait 1", "screen");
        Assert.Contains("text \"Tutorial_ActivateHeart\"", screen);
        Assert.Contains("text \"Tutorial_MoveCamera\"", screen);
    }
}
