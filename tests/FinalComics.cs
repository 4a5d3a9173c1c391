using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Commands;
using static UnityEngine.SceneBuilding;

public class FinalComics
{
    [Fact]
    public void TheFinalComicShowsItsCaptionsThenTheCreditsThenTheEndPanel()
    {
        if (Isolated.Fork(this)) return;
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        GameObject canvas = null;
        Player.Build(() =>
        {
            canvas = Make("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster));
            Make("Cards", canvas.transform, typeof(PanelQueue)).GetComponent<PanelQueue>().SetAsDefault();
            FinalComicsPanel.Build(canvas.transform);
            Make("EndGamePanel", canvas.transform, typeof(EndGamePanel)).GetComponent<EndGamePanel>().Views();
        });
        try
        {
            Player.Frame();
            new ShowFinalComics().Activate();
            var first = Run("wait 0.5", "screen");
            Assert.Contains("Page1", first);
            Assert.Contains("Text \"FinalComics_1\"", first);
            Assert.Contains("Text \"FinalComics_1\"", Run("key Space", "wait 0.2", "screen"));
            Assert.Contains("Text \"FinalComics_2\"", Run("mouse 0", "wait 0.2", "screen"));
            var third = Run("key Space", "wait 0.2", "screen");
            Assert.Contains("Text \"FinalComics_3\"", third);
            Assert.DoesNotContain("Page1", third);

            var credits = Run("key Escape", "wait 0.2", "screen");
            Assert.Contains("Credits", credits);
            Assert.DoesNotContain("Captions", credits);
            Assert.DoesNotContain("EndGamePanel", credits);

            var end = Run($"wait {FinalComicsPanel.CreditsSeconds}", "screen");
            Assert.DoesNotContain("FinalComics", end);
            Assert.Contains("EndGamePanel", end);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(canvas);
        }
    }
}
