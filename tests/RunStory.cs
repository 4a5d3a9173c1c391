using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Commands;

/// <summary>
/// A run's story in the game-play scene loaded in process: text and quick events, dialogs, news,
/// quests, bonuses and the deck panel, driven by console commands.
/// </summary>
public class RunStory
{
    public RunStory()
    {
        if (!Isolated.Inside) return;
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
        Program.RegisterScenes();
        AllLoadedResources.Instance = Resources.Load<AllLoadedResources>("AllLoadedResources");
        try { GameSerializer.Deserialize(null); } catch (ArgumentNullException) { }
        ProjectInitializer.Init();
        ProgressManager.SetDefaultScenes();
        PlayerPrefs.SetString("CurrentPlayer", "Player");
        BuildingProgresSaver.Reset();
        Resources.Load<GameValue>("GameValues/RunIndex").Set(0);
        SceneManager.Load(GamePlayBuilder.Name);
        Player.Frame();
        Run("wait 1");
    }

    static GameValue Value(string name) => Resources.Load<GameValue>("GameValues/" + name);

    static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);

    [Fact]
    public void J10_ATextEventOffersSolutionsAndAppliesTheResolve()
    {
        if (Isolated.Fork(this)) return;
        TextGameEventController.Instance.PlayRandomEvent();
        var screen = Run("wait 1", "screen");
        Assert.Contains("EventText(Clone) \"Blackout_Title\"", screen);
        Assert.Contains("Solution(Clone) \"Blackout_Wait\" [button]", screen);
        screen = Run("click Canvas/EventPanel/PanelRoot/Content/Solution(Clone)", "wait 1", "screen");
        Assert.Contains("\"Resolve_BlackoutPaid\\n\\nFractionPower: -<sprite name=Bus>", screen);
        Assert.Equal(100, Value("Bus").Get());
        Assert.DoesNotContain("Solution(Clone)", Run("click Canvas/EventPanel/PanelRoot/Content/Close(Clone)", "wait 2", "screen"));
        Assert.Equal(95, Value("Bus").Get());
        TextGameEventController.Instance.PlayQuickEvent(Resources.Load<QuickTextGameEvent>("QuickEvents/Protest"));
        Run("wait 1", "click Canvas/EventPanel/PanelRoot/Content/Solution(Clone)", "wait 1", "click Canvas/EventPanel/PanelRoot/Content/Close(Clone)", "wait 2");
        Assert.Equal(97, Value("Gover").Get());
    }

    [Fact]
    public void J11_ADialogTypesItsLinesAndItsChoiceRunsItsEvent()
    {
        if (Isolated.Fork(this)) return;
        new StartDialog().Set("dialogPart", Resources.Load<DialogPart>("DialogParts/Union")).Activate();
        Assert.Contains("Replica(Clone) \"Dialog_Union_Union_0\"", Run("wait 2", "screen"));
        var screen = Run("key Space", "wait 1", "key Space", "wait 1", "screen");
        Assert.Contains("DialogButton(Clone) \"DialogChoise_Union_No\" [button]", screen);
        Assert.Contains("DialogButton(Clone) \"Close\" [button]", Run("click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)", "wait 1", "screen"));
        Assert.Equal(102, Value("Work").Get());
        Run("click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)#2"); // Close, after the hidden choice
        Assert.Null(DialogController.Instance.CurrentDialog);
    }

    [Fact]
    public void J12_EventNewsShowsAfterItsLatencyAndAppliesItsEffects()
    {
        if (Isolated.Fork(this)) return;
        NewsController.Instance.AddEventNewsToPool(Resources.Load<EventNewsItem>("News/StrikeNews"));
        NewsController.Instance.ShowFreshNews(1);
        var screen = Run("wait 2", "screen");
        Assert.Contains("newsDescription \"<b></b>Welcome", screen);
        Assert.DoesNotContain("Strike_Title", screen);
        NewsController.Instance.HideFreshNews();
        Run("wait 2");
        NewsController.Instance.ShowFreshNews(1);
        Assert.Contains("newsDescription \"<b>Strike_Title\\n<color=#F4C09D>Strike_Refuse", Run("wait 2", "screen"));
        Assert.Equal(100 + 1 - 2, Value("Work").Get()); // the harbor quest news, then the strike news
        NewsController.Instance.HideFreshNews();
        Assert.DoesNotContain("newsDescription", Run("wait 2", "screen"));
    }

    [Fact]
    public void J13_AQuestLineShowsItsTasksAdvancesAndLeadsTheCamera()
    {
        if (Isolated.Fork(this)) return;
        new ActivateQuestLine().Set("questLine", Resources.Load<TaskLine>("TaskLines/Build")).Activate();
        Assert.Contains("Text \"Task_BuildHouse\"", Run("wait 1", "screen"));
        Assert.Contains("Text \"Task_BuildFactories: 0/2\"", Run("click Canvas/Cards/Card0", "mouse 0 1 0", "wait 1", "screen"));
        Run("click Canvas/Tasks/TaskView(Clone)", "wait 2");
        Assert.NotEqual(Vector3.zero, GameObject.Find("CameraRig").transform.position);
    }

    [Fact]
    public void J14_RisingDataCubesOfferABonusAndThePickAppliesIt()
    {
        if (Isolated.Fork(this)) return;
        Value("DataCubes").Set(1);
        var screen = Run("wait 1", "screen");
        Assert.Contains("bonusTitleText \"Bonus_Overtime\"", screen);
        Assert.Contains("bonusTitleText \"Bonus_Subsidy\"", screen);
        Assert.DoesNotContain("Bonus(Clone)", Run("click Canvas/Bonuses/Choice/Bonus(Clone)", "wait 1", "screen"));
        Assert.Equal(105, Value("Work").Get());
        Assert.Equal(100, Value("Bus").Get());
    }

    [Fact]
    public void J15_TheDeckPanelDeletesACardOnYesOnly()
    {
        if (Isolated.Fork(this)) return;
        var pool = CardManager.GetBasePool();
        int Count(string name) => pool.GetDeck().Concat(pool.GetRelease()).Count(c => c.name == name);
        var factories = Count("Factory");
        new OpenDeleteCardPannel().Activate();
        var screen = Run("wait 1", "screen");
        Assert.Contains("CardDeleteText", screen);
        Assert.Contains("bonusTitleText \"Factory\"", screen); // sorted by name, Factory first
        Assert.Contains("Yes [button]", Run("click Canvas/DeckPanel/contentRoot/DeckCard(Clone)", "screen"));
        Run("click Canvas/DeckPanel/DeleteConfirmation/No");
        Assert.Equal(factories, Count("Factory"));
        Assert.DoesNotContain("DeckPanel", Run("click Canvas/DeckPanel/contentRoot/DeckCard(Clone)", "click Canvas/DeckPanel/DeleteConfirmation/Yes", "screen"));
        Assert.Equal(factories - 1, Count("Factory"));
    }

    [Fact]
    public void TextEventsAreDrawnByWeightIntoTheGraveyardWhichRefillsWhenNothingCanBeDrawn()
    {
        if (Isolated.Fork(this)) return;
        var controller = TextGameEventController.Instance;
        var deck = Field<System.Collections.Generic.List<TextGameEvent>>(controller, "textGameEvents");
        var graveyard = Field<System.Collections.Generic.List<TextGameEvent>>(controller, "graveyard");
        Value("LevelValues/Statuses/Crime").Set(2); // the strike's weight 2 - Crime is 0
        controller.PlayRandomEvent();
        Assert.Equal(new[] { "Strike" }, deck.Select(e => e.name));
        Assert.Equal(new[] { "Blackout" }, graveyard.Select(e => e.name));
        controller.PlayRandomEvent();
        Assert.Equal(new[] { "Strike" }, deck.Select(e => e.name));
        Assert.Equal(new[] { "Blackout" }, graveyard.Select(e => e.name));
    }

    [Fact]
    public void ATaskLineEndsWithItsDialogTask()
    {
        if (Isolated.Fork(this)) return;
        var line = Resources.Load<TaskLine>("TaskLines/Build");
        new ActivateQuestLine().Set("questLine", line).Activate();
        line.GetCurrentTask().ForceComplete();
        line.GetCurrentTask().ForceComplete();
        Assert.Contains("Text \"Task_TalkToUnion\"", Run("wait 1", "screen"));
        DialogController.Instance.StartDialog(Resources.Load<DialogPart>("DialogParts/Union"));
        Run("wait 2", "key Space", "wait 1", "key Space", "wait 1");
        Player.Click(GameObject.Find("Canvas/Dialog/DialogPanel/Content").transform.GetChild(3).gameObject); // the second choice
        Player.Click(GameObject.Find("Canvas/Dialog/DialogPanel/Content").transform.GetChild(4).gameObject); // Close
        Run("wait 2");
        Assert.Equal(100000, line.GetTaskIndex());
        Assert.DoesNotContain("Task_TalkToUnion", Run("screen"));
    }

    [Fact]
    public void EachNewDataCubeStepOffersTheNextBonusSetOnce()
    {
        if (Isolated.Fork(this)) return;
        Value("DataCubes").Set(1);
        Run("wait 1", "click Canvas/Bonuses/Choice/Bonus(Clone)", "wait 1");
        Value("DataCubes").Set(1);
        Assert.DoesNotContain("Bonus(Clone)", Run("wait 1", "screen"));
        Value("DataCubes").Set(2);
        var screen = Run("wait 1", "screen");
        Assert.Contains("bonusTitleText \"Bonus_Police\"", screen);
        Assert.Equal(2, Value("Bonuses/CubeBonuses").Get());
    }

    [Fact]
    public void TheCardResetWaitsForItsCooldown()
    {
        if (Isolated.Fork(this)) return;
        var reset = GameObject.Find("Canvas/ResetCards").GetComponent<UnityEngine.UI.Button>();
        Assert.False(reset.enabled);
        Value("Day").Set(4);
        Assert.True(reset.enabled);
        Assert.Contains("Counter \"4\"", Run("click Canvas/ResetCards", "screen"));
        Assert.False(reset.enabled);
    }
}
