/*
 * Tests the rules under achievements and the fog of war by building ScriptableObjects and
 * components directly in this process, without loading a scene. Watching binds a fresh achievement
 * to one GameValue and a threshold by setting its fields by name. The manager test makes the
 * achievement object twice, as the boot scene would. The first time, Steam is not initialised and
 * achievements complete locally. The second time, a GOG Galaxy manager that is not signed in keeps
 * them back. While that test runs, Debug output goes to a StringWriter so that log lines can be
 * counted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.SceneBuilding;

/// <summary>The rules under achievements and the fog of war.</summary>
public class ExtrasRules
{
    public ExtrasRules()
    {
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
    }

    /// <summary>
    /// Sets the private threshold and a one-element value array by their field names.
    /// </summary>
    static T Watching<T>(GameValue value, float threshold) where T : Achievement =>
        ScriptableObject.CreateInstance<T>().Set("_valueToComplete", threshold).Set("_value", new[] { value });

    [Fact]
    public void EachKindOfAchievementCompletesAtItsThreshold()
    {
        if (Isolated.Fork(this)) return;
        var value = ScriptableObject.CreateInstance<GameValue>();
        var total = ScriptableObject.CreateInstance<GameValue>();
        var reach = Watching<Achievement>(value, 10);
        var counter = Watching<CounterAchievement>(value, 3);
        var accumulate = Watching<AccumulateAchievement>(value, 10);
        value.Set(3);
        // This is made after value is already 3, so save-all counts its first rise from 3: 8 − 3 =
        // 5.
        var saveAll = Watching<AchievementSaveAll>(value, 12).Set("achivevementGameValue", total);
        foreach (var a in new Achievement[] { reach, counter, accumulate, saveAll }) a.Subscribe(null);

        value.Set(8);   // accumulate takes 8 as its first baseline; save-all adds 5 to its total
        value.Set(2);   // drops add nothing
        value.Set(9);   // +7 each
        Assert.Equal(12, total.Get());
        // Trace: save-all's total is 5 + 7 = 12, reaching its 12. Counter has seen three changes,
        // meeting its 3. Reach sees 9, which is below 10. Accumulate has only 9 − 2 = 7 of its 10.
        Assert.Equal((false, true, false, true), (reach.isComplete, counter.isComplete, accumulate.isComplete, saveAll.isComplete));
        value.Set(12);
        // 12 − 9 = 3 brings accumulate to 10, and 12 reaches reach's threshold of 10.
        Assert.Equal((true, true), (reach.isComplete, accumulate.isComplete));

        var afterLoad = Watching<AccumulateAchievement>(value, 5);
        afterLoad.Subscribe(null);
        value.Set(101); // the first change only sets the baseline
        afterLoad.Unsubscribe();
        value.Set(150); // unseen while unsubscribed, as during a load
        afterLoad.Subscribe(null);
        value.Set(152); // and the first change after it sets a new one
        value.Set(156);
        // Counted from the new baseline of 152, the value 156 gives 4 of 5, and 157 gives 5.
        // Neither 101 nor 150 counted anything.
        Assert.False(afterLoad.isComplete);
        value.Set(157);
        Assert.True(afterLoad.isComplete);
    }

    [Fact]
    public void TheManagerCompletesTheUnfinishedLocallyWhileGalaxyKeepsThemBack()
    {
        if (Isolated.Fork(this)) return;
        var buildings = Resources.Load<GameValue>("GameValues/Day");
        var cubes = Resources.Load<GameValue>("GameValues/DataCubes");
        var allRuns = Resources.Load<GameValue>("GameValues/Achievements/DataCubesAllRuns");
        var achievements = Resources.LoadAll<Achievement>("Achievements").ToDictionary(a => a.name);
        // The exact set of four names lets the rest of the test refer to each achievement by key.
        Assert.Equal(new[] { "Builder", "CityOfTen", "DataCollector", "DataHoarder" }, achievements.Keys.OrderBy(k => k));
        // The achievement object is built inside Player.Build and wired through its private
        // fields, as the boot scene makes it.
        GameObject Kept() // as the boot scene makes it
        {
            GameObject kept = null;
            Player.Build(() =>
            {
                kept = Make("Achievements", null, typeof(SteamManager), typeof(AchievementManager));
                kept.GetComponent<AchievementManager>().Set("_achievements", achievements.Values.ToList())
                    .Set("_steamManager", kept.GetComponent<SteamManager>());
            });
            return kept;
        }
        // Debug.Out is restored in the finally block, so a failed assertion cannot leave later
        // code writing to this capture.
        var log = new StringWriter();
        var logOut = Debug.Out;
        Debug.Out = log;
        try
        {
            var kept = Kept();
            Player.Frame();
            // Steam is not initialised, so CityOfTen completes locally and only logs its
            // completion.
            Assert.False(SteamManager.Initialized);
            buildings.Set(9);
            Assert.False(achievements["CityOfTen"].isComplete);
            buildings.Set(10);
            Assert.True(achievements["CityOfTen"].isComplete);
            Assert.Contains("ACH_CITY_OF_TEN Complete", log.ToString());

            var manager = kept.GetComponent<AchievementManager>();
            // Between OnLoadStarted and OnLoadFinished, the jump to 1000 cubes is not carried into
            // allRuns. Only the later rise of 1050 − 1000 = 50 is.
            manager.OnLoadStarted();
            cubes.Set(1000);
            manager.OnLoadFinished();
            cubes.Set(1050);
            Assert.Equal(50, allRuns.Get());
            Assert.False(achievements["DataCollector"].isComplete);
            cubes.Set(1150);
            Assert.True(achievements["DataCollector"].isComplete);
            // Set(9) and Set(10) above were the first two changes of this value. The 47 additions
            // bring the count to 49, so the next change is the fiftieth.
            for (int i = 0; i < 47; i++) buildings.Add(1);
            Assert.False(achievements["Builder"].isComplete);
            buildings.Add(1); // the fiftieth change
            Assert.True(achievements["Builder"].isComplete);
            allRuns.Set(500);
            manager.ReCheckAchivement(); // as the store's stats callback does: the last one completes and leaves the list
            Assert.True(achievements["DataHoarder"].isComplete);
            // DataHoarder is reset and allRuns lowered, so the Galaxy half starts with one
            // achievement unfinished.
            achievements["DataHoarder"].isComplete = false;
            allRuns.Set(150);
            UnityEngine.Object.DestroyImmediate(kept);

            var galaxy = Make("Galaxy", null, typeof(GogGalaxyManager)).GetComponent<GogGalaxyManager>();
            kept = Kept();
            Player.Frame();
            Assert.False(galaxy.IsSignedIn(true));
            Assert.False(galaxy.retrieveListener.requested);
            cubes.Set(1500);
            // 1500 − 1150 = 350 on top of 150 gives 500, the same total that completed DataHoarder
            // through ReCheckAchivement above.
            Assert.Equal(500, allRuns.Get());
            Player.Wait(3);
            Assert.False(achievements["DataHoarder"].isComplete);
            // Split returns one more piece than there are matches, hence the − 1.
            Assert.Equal(11, log.ToString().Split("Unsigned Gog").Length - 1);
            UnityEngine.Object.DestroyImmediate(kept);
            UnityEngine.Object.DestroyImmediate(galaxy.gameObject);
        }
        finally { Debug.Out = logOut; }
    }

    [Fact]
    public void ShadowcastingRevealsTheTilesInSightButNotThoseBehindObstacles()
    {
        if (Isolated.Fork(this)) return;
        // The rows are listed top down, with '#' marking an obstacle. Every other character is
        // open ground.
        var map = new[]
        {
            ".........",
            "...#.....",
            ".........",
            ".....#...",
            "....@.#..",
            ".........",
            "....#....",
            ".........",
            ".........",
        };
        var fogWar = Make("Fog", null, typeof(csFogWar)).GetComponent<csFogWar>();
        fogWar.levelData = new csFogWar.LevelData(9, 9);
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                fogWar.levelData[x][y].state = map[8 - y][x] == '#' ? 1 : 0;
        var caster = new Shadowcaster();
        caster.Initialize(fogWar);
        // The sight runs from tile 4,4 with a radius of 4.
        caster.ProcessLevelData(new Vector2Int(4, 4), 4);
        // This reads the field back with the same flip, so the expected picture lines up with the
        // map above.
        var seen = Enumerable.Range(0, 9).Select(r => new string(Enumerable.Range(0, 9)
            .Select(x => caster.fogField[x][8 - r] == ETileVisibility.Revealed ? 'o' : ' ').ToArray())).ToArray();
        Assert.Equal(new[]
        {
            "    o    ",
            "  oooo   ",
            " ooooo   ",
            " ooooooo ",
            "ooooooo  ",
            " ooooooo ",
            " ooooooo ",
            "  oo oo  ",
            "         ",
        }, seen);

        // The index 9 * (9 - y) - x - 1 equals 80 − (x + 9y). For 4,4 that is 40, and for 0,0 it
        // is 80, so colours run from the last tile to the first.
        var colors = caster.fogField.GetColors(0.5f);
        Assert.Equal(new Color(0, 0, 0, 0), colors[9 * (9 - 4) - 4 - 1]);
        // Tile 0,0 was not revealed, so it gives white at the alpha passed in. The revealed 4,4
        // above gives transparent black.
        Assert.Equal(new Color(1, 1, 1, 0.5f), colors[9 * (9 - 0) - 0 - 1]);
        // After the reset no tile stays revealed, so every colour is white at alpha 1.
        caster.ResetTileVisibility();
        Assert.All(caster.fogField.GetColors(1), c => Assert.Equal(Color.white, c));
        UnityEngine.Object.DestroyImmediate(fogWar.gameObject);
    }
}
