using Xunit;

public class Start
{
    [Fact]
    public void TheFirstSceneRunsAndShowsItsTree()
    {
        using var game = new GameRun();
        var screen = game.Run("wait 1", "screen", "quit");
        Assert.Contains("StartProject", screen);
        Assert.Contains("  Logo", screen);
    }
}
