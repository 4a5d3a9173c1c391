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
    static bool booted;

    public GamePlay()
    {
        if (!Isolated.Inside) return;
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        if (!booted)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
            Program.RegisterScenes();
            AllLoadedResources.Instance = Resources.Load<AllLoadedResources>("AllLoadedResources");
            try { GameSerializer.Deserialize(null); } catch (ArgumentNullException) { } // as the boot's first load does
            ProjectInitializer.Init();
            ProgressManager.SetDefaultScenes();
            PlayerPrefs.SetString("CurrentPlayer", "Player"); // the profile the main menu picks
            booted = true;
        }
    }

    static string NewRun(params string[] commands)
    {
        BuildingProgresSaver.Reset();
        Resources.Load<GameValue>("GameValues/RunIndex").Set(0);
        SceneManager.Load(GamePlayBuilder.Name);
        Player.Frame();
        return Run(commands);
    }

    static string Run(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var command in new[] { "wait 1" }.Concat(commands)) Player.Command(command, output);
        return output.ToString();
    }

    static float Value(string name) => Resources.Load<GameValue>("GameValues/" + name).Get();

    [Fact]
    public void J5_TheIntroShowsTheComicsAndTheDialogThenStartsTheRun()
    {
        if (Isolated.Fork(this)) return;
        BuildingProgresSaver.Reset();
        Resources.Load<GameValue>("GameValues/RunIndex").Set(0);
        SceneManager.Load(IntroBuilder.Name);
        var screen = Run("screen", "key Escape", "wait 16", "screen");
        Assert.Contains("Text \"Comics_0\"", screen);
        Assert.Contains("Line4 \"StartScreen_InitText_4_0\"", screen);
        Run("wait 3", "mouse 0", "wait 1", "mouse 0", "wait 1", "mouse 0", "wait 4");
        Assert.Equal(GamePlayBuilder.Name, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J6_TheRunStartsWithTheCityTheHeartAndTheHand()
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
        Assert.Contains("Task_ReachBus: 100/150", screen);
    }

    [Fact]
    public void J7_CardsPlayFromTheHand()
    {
        if (Isolated.Fork(this)) return;
        var screen = NewRun("screen", "click Canvas/Cards/Card1", "click Canvas/Cards/Card2", "wait 2", "mouse 0", "wait 1", "mouse 0", "wait 1", "screen");
        Assert.Contains("Bubble \"2Bus\\nHouse_description\"", screen);
        Assert.Equal(105, Value("Elite"));
        Assert.Contains("Choice0 \"DialogChoise_Mayor_Yes\" [button]", screen);
        Run("click Canvas/Dialog/DialogPanel/Choice0", "wait 1");
        Assert.Equal(102, Value("Gover"));
    }

    [Fact]
    public void J8_ABuildingCardPlacesItsBuilding()
    {
        if (Isolated.Fork(this)) return;
        NewRun("click Canvas/Cards/Card0", "mouse 0 0 0", "wait 0.2");
        Assert.Equal(100, Value("Bus"));
        var screen = Run("mouse 1 1 0", "key X", "mouse 0 1 0", "wait 0.5", "screen");
        Assert.Equal(103, Value("Bus"));
        Assert.Equal(1, Value("Day"));
        Assert.Contains("    Day1", screen);
        Assert.Contains("House(Clone)", screen);
    }

    [Fact]
    public void J9_DaysShowNewsAndTheWeekEnds()
    {
        if (Isolated.Fork(this)) return;
        NewRun();
        Resources.Load<GameValue>("GameValues/Day").Set(3);
        Assert.Contains("Welcome", Run("wait 2", "screen"));
        Resources.Load<GameValue>("GameValues/Day").Set(10);
        var screen = Run("wait 1", "screen");
        Assert.Equal(1, Value("Week"));
        Assert.Contains("EndWeekPanel", screen);
        Resources.Load<GameValue>("GameValues/Day").Set(11);
        Run("wait 4");
        Assert.Equal(100 - 40 + 1, Value("Bus")); // the spendings, and the welcome news
    }

    [Fact]
    public void J16_EscapePausesAndTheCameraMoves()
    {
        if (Isolated.Fork(this)) return;
        var screen = NewRun("key Escape", "screen");
        Assert.Contains("Continue [button]", screen);
        Assert.DoesNotContain("Continue [button]", Run("key Escape", "screen"));
        var rig = GameObject.Find("CameraRig").transform;
        Run("key W", "key W", "wait 1");
        Assert.True(rig.position.z > 0);
    }

    [Fact]
    public void J17_LeavingAndStartingAgainRestoresTheRun()
    {
        if (Isolated.Fork(this)) return;
        NewRun("click Canvas/Cards/Card0", "mouse 0 1 0", "wait 0.5", "click Canvas/Save");
        System.Threading.Thread.Sleep(500);
        SceneManager.Load(GamePlayBuilder.Name);
        var screen = Run("wait 2", "screen");
        Assert.Contains("House(Clone)", screen);
        Assert.Equal(103, Value("Bus"));
    }

    [Fact]
    public void J18_AResourceAtZeroEndsTheRunWithItsDialogThenTheMetaProgression()
    {
        if (Isolated.Fork(this)) return;
        BuildingProgresSaver.Reset();
        Resources.Load<Scene>("Scenes/Default/GamePlay").Load(); // as ProgressManager loads it
        Run();
        Assert.Equal(1, Value("GamePlayLoads"));
        Resources.Load<GameValue>("GameValues/Work").Set(0);
        Assert.Contains("EndGamePanel", Run("wait 1", "screen"));
        Assert.Same(Resources.Load<DialogPart>("Dialogs/End/Riot"), Resources.Load<MetaDialogHolder>("Dialogs/MetaDialogHolder").dialog);
        Assert.Equal(1, Value("EndDialogs/Riot"));
        Run("click Canvas/EndGamePanel/Exit", "wait 4");
        Assert.Equal(MetaProgressionScene.Name, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J20_TheFinalComicEndsWithTheEndPanelInTheRun()
    {
        if (Isolated.Fork(this)) return;
        NewRun();
        new ShowFinalComics().Activate();
        Assert.Contains("Text \"FinalComics_1\"", Run("wait 0.5", "screen"));
        var end = Run("key Escape", $"wait {FinalComicsPanel.CreditsSeconds + 1}", "screen");
        Assert.DoesNotContain("FinalComics", end);
        Assert.Contains("EndGamePanel", end);
    }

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
        Assert.Equal(Offsets(factory, 0), Offsets(factory, 4));
    }

    [Fact]
    public void ThePoolDealsItsDeckInOrderThenReshufflesTheReleased()
    {
        if (Isolated.Fork(this)) return;
        var pool = new CardPool();
        var cards = new[] { "House", "Grant", "Tax" }.Select(n => Resources.Load<Card>("Cards/" + n)).ToArray();
        pool.Add(cards[2]);
        pool.AddFirst(cards[1]);
        pool.AddFirst(cards[0]);
        Assert.Same(cards[0], pool.GetNext());
        Assert.Same(cards[1], pool.GetNext());
        Assert.Same(cards[2], pool.GetNext());
        pool.Add(cards[0]);
        pool.Add(cards[1]);
        Assert.Equal(cards.Take(2).ToHashSet(), new[] { pool.GetNext(), pool.GetNext() }.ToHashSet());
        Assert.Empty(pool.GetRelease());
    }
}
