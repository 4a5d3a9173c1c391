/*
 * Plays the game-play scene inside an isolated test process and checks its screens and GameValues.
 * The constructor boots once per process: it registers the scenes, loads the shared resources,
 * runs the boot's first deserialization, initialises the project and picks the player profile.
 * NewRun then clears building progress and the run index, builds the game-play scene at once and
 * steps a frame before handing its commands to the console. Every batch of commands is prefixed
 * with a one-second wait. Build pushes houses onto the deck and places them cell by cell, joining
 * the screens it collects. The last three tests call the plan and card pool code directly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The game-play scene loaded in process (the main menu that leads to it from the start command
/// is built elsewhere), prepared as the boot scene prepares a run, and driven by console commands.
/// </summary>
public class GamePlay
{
    /// <summary>
    /// This is static, so the boot steps run once per process even though xUnit makes a new
    /// instance for each test.
    /// </summary>
    static bool booted;

    public GamePlay()
    {
        // Outside the isolated process the constructor does nothing, and the test body returns at
        // Fork.
        if (!Isolated.Inside) return;
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        if (!booted)
        {
            Isolated.NewConfigFolder();
            Program.RegisterScenes();
            AllLoadedResources.Instance = Resources.Load<AllLoadedResources>("AllLoadedResources");
            // Only ArgumentNullException is swallowed; any other exception from the first load
            // still fails the test.
            try { GameSerializer.Deserialize(null); } catch (ArgumentNullException) { } // as the boot's first load does
            ProjectInitializer.Init();
            ProgressManager.SetDefaultScenes();
            PlayerPrefs.SetString("CurrentPlayer", "Player"); // the profile the main menu picks
            booted = true;
        }
    }

    /// <summary>
    /// Building progress and RunIndex are reset before the load so that the scene builds a fresh
    /// first run. The extra frame lets it settle before the commands.
    /// </summary>
    internal static string NewRun(params string[] commands)
    {
        BuildingProgresSaver.Reset();
        Resources.Load<GameValue>("GameValues/RunIndex").Set(0);
        SceneManager.Load(GamePlayBuilder.Name);
        Player.Frame();
        return Run(commands);
    }

    /// <summary>
    /// Run() with no commands therefore just waits one second.
    /// </summary>
    static string Run(params string[] commands) => Commands.Run(new[] { "wait 1" }.Concat(commands).ToArray());

    /// <summary>
    /// This is the prefix for the buttons that the news and event panel adds as content.
    /// </summary>
    const string Event = "Canvas/EventPanel/PanelRoot/Content/";

    /// <summary>
    /// Reads the current value of a GameValue asset by its path under GameValues.
    /// </summary>
    static float Value(string name) => Resources.Load<GameValue>("GameValues/" + name).Get();

    [Fact]
    public void TheRunStartsWithTheCityTheHeartAndTheHand()
    {
        if (Isolated.Fork(this)) return;
        var screen = NewRun("screen");
        Assert.Contains("MainBuilding(Clone)", screen);
        Assert.Contains("HeartA(Clone)", screen);
        Assert.Contains("BonusDataCube(Clone)", screen);
        Assert.Contains("neutralGray(Clone)", screen);
        Assert.Contains("text \"House\"", screen);
        Assert.Contains("text \"Grant\"", screen);
        Assert.Contains("Bus \"100\"", screen);
        Assert.Contains("Reach business: 100/150", screen);
    }

    /// <summary>Stacks houses on the deck (the deck past the opening cards is shuffled) and builds them from the first card.</summary>
    internal static string Build(params (int x, int y)[] cells)
    {
        foreach (var _ in cells) CardManager.AddFirst(Resources.Load<Card>("Cards/House"));
        // Each cell clicks the top card, places it at the cell and dumps the screen. A screen that
        // shows a bonus also gets the pick's screen. Because all screens are joined, a caller's
        // Contains passes if any build's screen showed the text.
        return string.Concat(cells.Select(c => Run("click Canvas/Cards/Card0", "wait 0.1", $"mouse 0 {c.x} {c.y}", "wait 1", "screen"))
            .Select(screen => screen.Contains("Bonus(Clone)") ? screen + Run("click " + Pick, "wait 1", "screen") : screen)); // a data cube's bonus choice is picked
    }

    const string Pick = "Canvas/Bonuses/Choice/Bonus(Clone)";

    [Fact]
    public void BuildingsArePlacedAndPaidWhileTheDaysRunTheirNewsEventAndWeekEnd()
    {
        if (Isolated.Fork(this)) return;
        NewRun("click Canvas/Cards/Card0", "mouse 2 0 0", "mouse 0 1 0", "wait 0.2");
        Assert.Equal(100, Value("Bus"));
        Build((1, 0), (2, 0));
        // After two houses the expected Bus is 106: three per house on top of the 100 checked
        // above.
        Assert.Equal(new[] { 100f + 3 + 3, 100 + 5, 1 }, new[] { Value("Bus"), Value("Work"), Value("Patterns") });
        var cubes = Value("DataCubes");
        // The third house brings up the news and adds exactly one data cube to the count read just
        // before.
        Assert.Contains("newsDescription \"<b></b>The new city opens its doors.", Build((3, 0)));
        Assert.Equal(cubes + 1, Value("DataCubes"));
        Build((4, 0), (3, 2));
        Assert.Contains("Solution(Clone) \"", Run("wait 3", "screen")); // the day-5 event
        Run("click " + Event + "Solution(Clone)", "wait 2", "click " + Event + "Close(Clone)");
        // The five houses bring up the week end, after which Week reads 1.
        Assert.Contains("EndWeekPanel", Build((3, 3), (4, 3), (5, 3), (6, 3), (7, 3)));
        Assert.Equal(1, Value("Week"));
        Run("wait 3");
        Build((8, 3));
        // Gover is read before the day's spendings so that the drop can be seen after four
        // seconds, when Day reads 11.
        var gover = Value("Gover");
        Run("wait 4"); // the spendings
        Assert.Equal(11, Value("Day"));
        Assert.True(Value("Gover") < gover); // the spendings paid
        Build((8, 4), (8, 5));
        var elite = Value("Elite");
        Build((8, 6));
        Assert.Equal(elite, Value("Elite")); // the heart's first sensor of two
        // A house at 7,6 completes the heart's second sensor, which adds 10 to Elite.
        Build((7, 6));
        Assert.Equal(elite + 10, Value("Elite"));
    }

    [Fact]
    public void TheCameraMovesRotatesAndZoomsWithMouseAndKeysInsideItsBorders()
    {
        if (Isolated.Fork(this)) return;
        NewRun();
        // The camera's local height falls as it zooms in, so the starting position is kept for
        // comparison.
        var rig = GameObject.Find("CameraRig").transform;
        var camera = rig.Find("Main Camera");
        var zoom = camera.localPosition;
        Run("drag 0 5 5 0 5", "wait 2");
        Assert.True(rig.position.x > 4); // the ground under the pointer follows it
        Run("drag 1 5 5 0 5", "wait 1");
        Assert.NotEqual(0, rig.rotation.eulerAngles.y, 2);
        // 800 D presses drive the rig to the right until the border holds it at x = 10. The Q and
        // R presses and the wait leave the rig turned and the camera lower.
        Run(Enumerable.Repeat("key D", 800).Concat(new[] { "key Q", "key Q", "key R", "key R", "wait 3" }).ToArray());
        Assert.Equal(10, rig.position.x, 2);
        Assert.NotEqual(0, rig.rotation.eulerAngles.y, 1);
        Assert.True(camera.localPosition.y < zoom.y);
    }

    [Fact]
    public void ThePauseSettingsApplyAndCloseAndTheSavedSpeedMovesTheCameraInTheNextRun()
    {
        if (Isolated.Fork(this)) return;
        const string Settings = "Canvas/PausePanel/SettingMenu/Panel/";
        Assert.Contains("GamePage", NewRun("key Escape", "click Canvas/PausePanel/PanelRoot/Settings", "set " + Settings + "GamePage/Move 0", "screen"));
        Assert.DoesNotContain("GamePage", Run("key Escape", "screen")); // Escape closes the settings
        // This time the zero Move speed is applied before leaving the settings, so it is saved.
        Run("click Canvas/PausePanel/PanelRoot/Settings", "set " + Settings + "GamePage/Move 0", "click " + Settings + "Apply", "key Escape");
        // The second NewRun in the same process starts with the saved speed, so 100 D presses
        // leave the rig where it began.
        NewRun(Enumerable.Repeat("key D", 100).ToArray());
        Assert.Equal(0, GameObject.Find("CameraRig").transform.position.x, 2); // no speed, as saved
    }

    [Fact]
    public void AResourceAtZeroEndsTheRunWithItsDialogThenTheMetaProgression()
    {
        if (Isolated.Fork(this)) return;
        BuildingProgresSaver.Reset();
        // Loading through the Scene asset rather than NewRun lets GamePlayLoads show this one
        // load.
        Resources.Load<Scene>("Scenes/Default/GamePlay").Load(); // as ProgressManager loads it
        Run();
        Assert.Equal(1, Value("GamePlayLoads"));
        Resources.Load<GameValue>("GameValues/Work").Set(0);
        // Work at zero ends the run within a second. The meta dialog holder then points at the
        // Riot ending, and the Riot counter reads 1.
        Assert.Contains("EndGamePanel", Run("wait 1", "screen"));
        Assert.Same(Resources.Load<DialogPart>("Dialogs/End/Riot"), Resources.Load<MetaDialogHolder>("Dialogs/MetaDialogHolder").dialog);
        Assert.Equal(1, Value("EndDialogs/Riot"));
        // Exit plus four seconds lands in the meta-progression scene, checked by the active
        // scene's name.
        Run("click Canvas/EndGamePanel/Exit", "wait 4");
        Assert.Equal(MetaProgressionScene.Name, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheBuildLineLeadsToTheFinalLineWhoseEndShowsTheFinalComicTheCreditsAndTheEndPanel()
    {
        if (Isolated.Fork(this)) return;
        NewRun("click Canvas/Cards/Card2", "wait 2", "key Space", "wait 1", "key Space", "wait 1",
            "click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)", "wait 1", "click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)#2"); // the mayor's "The government" starts the build line
        var build = Resources.Load<TaskLine>("TaskLines/Build");
        // Three forced completions move the Build task line on to the point checked next.
        for (int i = 0; i < 3; i++) build.GetCurrentTask().ForceComplete();
        Assert.Contains("Text \"Reach workers: 100/120\"", Run("click Canvas/Bonuses/Choice/Bonus(Clone)", "screen")); // the mayor's worker score ended the workers' first quest step: a card to choose
        // Reaching 120 workers meets the 100/120 target shown above, which brings up the final
        // comic within half a second.
        Resources.Load<GameValue>("GameValues/Work").Set(120);
        var first = Run("wait 0.5", "screen");
        Assert.Contains("Page1", first);
        Assert.Contains("Text \"FinalComics_1\"", first);
        // A Space right after the page appears leaves the first picture. The click then shows the
        // second, and the next Space shows the third, which no longer has Page1.
        Assert.Contains("Text \"FinalComics_1\"", Run("key Space", "wait 0.2", "screen"));
        Assert.Contains("Text \"FinalComics_2\"", Run("mouse 0", "wait 0.2", "screen"));
        var third = Run("key Space", "wait 0.2", "screen");
        Assert.Contains("Text \"FinalComics_3\"", third);
        Assert.DoesNotContain("Page1", third);

        // Escape on the last page goes to the credits alone, without the captions or the end
        // panel.
        var credits = Run("key Escape", "wait 0.2", "screen");
        Assert.Contains("Credits", credits);
        Assert.DoesNotContain("Captions", credits);
        Assert.DoesNotContain("EndGamePanel", credits);

        // Once FinalComicsPanel.CreditsSeconds have passed, the comic is gone and the end panel
        // shows.
        var end = Run($"wait {FinalComicsPanel.CreditsSeconds}", "screen");
        Assert.DoesNotContain("FinalComics", end);
        Assert.Contains("EndGamePanel", end);
    }

    /// <summary>
    /// This calls the plan's private GetOffsetTypePair with a number of quarter turns by
    /// reflection. It sorts the offsets by x and then y, so comparisons ignore their order.
    /// </summary>
    static Vector2Int[] Offsets(ConstructionPlan plan, int turns) =>
        ((System.Collections.Generic.IEnumerable<ConstructionPlan.OffsetTypePair>)typeof(ConstructionPlan)
            .GetMethod("GetOffsetTypePair", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(plan, new object[] { turns })).Select(p => p.Offset).OrderBy(o => o.x).ThenBy(o => o.y).ToArray();

    [Fact]
    public void PlansTurnAQuarterAtATime()
    {
        if (Isolated.Fork(this)) return;
        var factory = Resources.Load<ConstructionPlan>("Plans/Factory");
        Assert.Equal(new[] { new Vector2Int(0, 0), new Vector2Int(0, 1) }, Offsets(factory, 0));
        Assert.Equal(new[] { new Vector2Int(0, 0), new Vector2Int(1, 0) }, Offsets(factory, 1));
        // One turn moves the Factory's second cell from 0,1 to 1,0, and four turns match none.
        Assert.Equal(Offsets(factory, 0), Offsets(factory, 4));
    }

    [Fact]
    public void ThePoolDealsItsDeckInOrderThenReshufflesTheReleased()
    {
        if (Isolated.Fork(this)) return;
        var pool = new CardPool();
        var cards = new[] { "House", "Grant", "Tax" }.Select(n => Resources.Load<Card>("Cards/" + n)).ToArray();
        // Add appends and AddFirst puts a card in front, so the deck deals House, Grant, Tax.
        pool.Add(cards[2]);
        pool.AddFirst(cards[1]);
        pool.AddFirst(cards[0]);
        Assert.Same(cards[0], pool.GetNext());
        Assert.Same(cards[1], pool.GetNext());
        Assert.Same(cards[2], pool.GetNext());
        // Added after the deck ran out, these two come back in either order, so only the set is
        // compared. Nothing is left to release afterwards.
        pool.Add(cards[0]);
        pool.Add(cards[1]);
        Assert.Equal(cards.Take(2).ToHashSet(), new[] { pool.GetNext(), pool.GetNext() }.ToHashSet());
        Assert.Empty(pool.GetRelease());
    }
}
