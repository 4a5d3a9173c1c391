/*
 * Tests the parts of a run's story against the game-play scene loaded in this process. Each test
 * first calls Isolated.Fork, so its body runs in a fresh load, and only there does the constructor
 * set up: a new config folder, scene registration, resources, game init, default scenes, a current
 * player, a reset of the building saver and RunIndex 0, and then the game-play scene run for a
 * second. Tests start events, dialogs and quest lines directly, drive the UI with Commands.Run and
 * read its screen dumps, and check game values and private lists read by reflection through Field.
 * AwaitSaves exists so a scene reload reads what the background saves wrote.
 */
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
        // The outer instance only forks, so the setup runs just in the fresh load, once for each
        // test.
        if (!Isolated.Inside) return;
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        Isolated.NewConfigFolder();
        Program.RegisterScenes();
        AllLoadedResources.Instance = Resources.Load<AllLoadedResources>("AllLoadedResources");
        // A null save is passed and the ArgumentNullException it raises is caught, so the setup
        // goes on past it.
        try { GameSerializer.Deserialize(null); } catch (ArgumentNullException) { }
        ProjectInitializer.Init();
        Player.Frame(); // the profile manager's object (its saves put off) keeps itself past scene loads in its Start
        ProgressManager.SetDefaultScenes();
        // Player is the name that the default save goes by.
        PlayerPrefs.SetString("CurrentPlayer", "Player");
        BuildingProgresSaver.Reset();
        // RunIndex is reset so that each test starts at the same run.
        Resources.Load<GameValue>("GameValues/RunIndex").Set(0);
        SceneManager.Load(GamePlayBuilder.Name);
        Player.Frame();
        // One second of play so that the scene's objects are in place before a test acts.
        Run("wait 1");
    }

    static GameValue Value(string name) => Resources.Load<GameValue>("GameValues/" + name);

    /// <summary>
    /// Reads a private instance field by name; a wrong name gives a null FieldInfo, so the test
    /// fails with a NullReferenceException.
    /// </summary>
    static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);

    [Fact]
    public void ATextEventOffersSolutionsAndAppliesTheResolve()
    {
        if (Isolated.Fork(this)) return;
        // The event is started directly instead of being drawn from the event deck.
        TextGameEventController.Instance.PlayTextEvent(Resources.Load<TextGameEvent>("TextGameEvents/Blackout"));
        var screen = Run("wait 1", "screen");
        Assert.Contains("EventText(Clone) \"Blackout\"", screen);
        Assert.Contains("Solution(Clone) \"Wait it out\" [button]", screen);
        screen = Run("click Canvas/EventPanel/PanelRoot/Content/Solution(Clone)", "wait 1", "screen");
        Assert.Contains("\"The lights are back on.\\n\\nInfluence: -<sprite name=Bus>", screen);
        // Clicking the solution shows its resolve text but does not yet change Bus, which is still
        // 100.
        Assert.Equal(100, Value("Bus").Get());
        Assert.DoesNotContain("Solution(Clone)", Run("click Canvas/EventPanel/PanelRoot/Content/Close(Clone)", "wait 2", "screen"));
        // Closing the panel applies the resolve: Bus goes from 100 to 95.
        Assert.Equal(95, Value("Bus").Get());
        TextGameEventController.Instance.PlayQuickEvent(Resources.Load<QuickTextGameEvent>("QuickEvents/Protest"));
        Run("wait 1", "click Canvas/EventPanel/PanelRoot/Content/Solution(Clone)", "wait 1", "click Canvas/EventPanel/PanelRoot/Content/Close(Clone)", "wait 2");
        // The quick event's solution and close take Gover from 100 to 97.
        Assert.Equal(97, Value("Gover").Get());
    }

    [Fact]
    public void ADialogTypesItsLinesAndItsChoiceRunsItsEvent()
    {
        if (Isolated.Fork(this)) return;
        // The dialog part is set on the private dialogPart field, then the event is activated.
        new StartDialog().Set("dialogPart", Resources.Load<DialogPart>("DialogParts/Union")).Activate();
        Assert.Contains("Replica(Clone) \"The workers need better pay.\"", Run("wait 2", "screen"));
        // Two Spaces move through the dialog's lines to its choice buttons.
        var screen = Run("key Space", "wait 1", "key Space", "wait 1", "screen");
        Assert.Contains("DialogButton(Clone) \"No\" [button]", screen);
        Assert.Contains("DialogButton(Clone) \"Close\" [button]", Run("click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)", "wait 1", "screen"));
        // The first choice applies its effect at once, taking Work to 102.
        Assert.Equal(102, Value("Work").Get());
        Run("click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)#2"); // Close, after the hidden choice
        // Once closed, no dialog is current.
        Assert.Null(DialogController.Instance.CurrentDialog);
        Assert.Equal(101, Value("Gover").Get()); // the end event
        Run("wait 1");
        // A second dialog after the first one has ended.
        new StartDialog().Set("dialogPart", Resources.Load<DialogPart>("DialogParts/Mayor")).Activate(); // a second dialog in the run
        var screen2 = Run("wait 0.1", "key Space", "wait 2", "screen"); // a press while the panel slides in skips no line
        Assert.Contains("Replica(Clone) \"I have a proposal.\"", screen2);
        // The dialog stays on its first line; a later line has not been reached.
        Assert.DoesNotContain("Whom do we back?", screen2);
    }

    [Fact]
    public void ABonusPersonTakesItsCardAndStartsItsDialogWhenBuiltOn()
    {
        if (Isolated.Fork(this)) return;
        var mayor = Resources.Load<PersonBonus>("BuildingTypes/Mayor");
        // The person is placed, its card is added, and then it is forced to a place; the asserts
        // read where it stands after a second.
        new StartBonusPerson { Person = mayor, Dialog = Resources.Load<DialogPart>("DialogParts/Mayor") }.Activate();
        new AddCard { Card = Resources.Load<Card>("Cards/MeetMayor") }.Activate();
        new ForseBonusPerson { Person = mayor, Dialog = Resources.Load<DialogPart>("DialogParts/Mayor"), Position = new Vector2Int(-1, 1) }.Activate();
        Run("wait 1");
        // After the second the mayor stands at (1, 4), one cell only.
        Assert.Equal(new[] { new Vector2Int(1, 4) }, BuildingManager.GetPositions(mayor));
        var pool = CardManager.GetBasePool();
        // Neither the deck nor the release pile holds the MeetMayor card.
        Assert.DoesNotContain(pool.GetDeck().Concat(pool.GetRelease()), c => c.name == "MeetMayor");
        // GamePlay.Build places along the cells from (0, 1) to (1, 4), ending on the mayor's cell,
        // and returns a screen that shows its dialog.
        Assert.Contains("Replica(Clone) \"I have a proposal.\"", GamePlay.Build((0, 1), (1, 2), (1, 3), (1, 4)));
        Assert.Equal(new Vector2Int(-1, 1), Assert.Single(BuildingManager.GetPositions(mayor))); // back at the forced place, with the card
    }

    [Fact]
    public void AChoiceContinuesTheDialogWithTheNextPart()
    {
        if (Isolated.Fork(this)) return;
        // Starts the dialog straight through the controller, with no event.
        DialogController.Instance.StartDialog(Resources.Load<DialogPart>("DialogParts/Mayor"));
        // Two Spaces through the lines, then the second choice button.
        Run("wait 2", "key Space", "wait 1", "key Space", "wait 1", "click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)#2", "wait 2");
        Assert.Contains("Replica(Clone) \"Build it up with your cards.\"", Run("key Space", "wait 1", "key Space", "wait 1", "screen"));
        // The second choice carries the dialog on to the part named Start, and gives Elite 102.
        Assert.Equal("Start", DialogController.Instance.CurrentDialog.name);
        Assert.Equal(102, Value("Elite").Get());
    }

    [Fact]
    public void EventNewsShowsAfterItsLatencyAndAppliesItsEffects()
    {
        if (Isolated.Fork(this)) return;
        NewsController.Instance.AddEventNewsToPool(Resources.Load<EventNewsItem>("News/StrikeNews"));
        // The first showing gives the harbor quest's news, with an empty bold title, not the
        // strike.
        NewsController.Instance.ShowFreshNews(1);
        var screen = Run("wait 2", "screen");
        Assert.Contains("newsDescription \"<b></b>The new city opens its doors.", screen);
        Assert.DoesNotContain("<b>Strike", screen);
        NewsController.Instance.HideFreshNews();
        Run("wait 2");
        // The culture is changed only around ShowFreshNews and restored right after, so no later
        // formatting in the test runs under German rules.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Value("LevelValues/Statuses/Crime").Set(0.5f); // the strike's chance 1 + Crime, on a system with a decimal comma
        NewsController.Instance.ShowFreshNews(1);
        System.Globalization.CultureInfo.CurrentCulture = culture;
        Assert.Contains("newsDescription \"<b>Strike\\n<color=#F4C09D>Refuse", Run("wait 2", "screen"));
        Assert.Equal(100 + 1 - 2, Value("Work").Get()); // the harbor quest news, then the strike news
        NewsController.Instance.HideFreshNews();
        // Hiding the news removes its description from the screen.
        Assert.DoesNotContain("newsDescription", Run("wait 2", "screen"));
    }

    [Fact]
    public void AQuestLineShowsItsTasksAdvancesAndLeadsTheCamera()
    {
        if (Isolated.Fork(this)) return;
        // The quest line is set on the private questLine field and activated directly.
        new ActivateQuestLine().Set("questLine", Resources.Load<TaskLine>("TaskLines/Build")).Activate();
        // Two factory cards are put on top of the deck, so Card0 is a factory for the placements
        // below.
        CardManager.AddFirst(Resources.Load<Card>("Cards/Factory"));
        CardManager.AddFirst(Resources.Load<Card>("Cards/Factory"));
        Assert.Contains("Text \"Build a house\"", Run("wait 1", "screen"));
        // Each click and mouse command places Card0 on a different cell, and the task text is read
        // after each placement.
        Assert.Contains("Text \"Build factories: 0/2\"", Run("click Canvas/Cards/Card0", "mouse 0 1 0", "wait 1", "screen"));
        Assert.Contains("Text \"Build factories: 1/2\"", Run("click Canvas/Cards/Card0", "mouse 0 -1 0", "wait 1", "screen"));
        Assert.Contains("Text \"Talk to the union\"", Run("click Canvas/Cards/Card0", "mouse 0 -2 0", "wait 1", "screen"));
        Run("click Canvas/Tasks/TaskView(Clone)", "wait 2");
        // Clicking the task view moves the camera rig away from the origin, toward the task's
        // target.
        Assert.NotEqual(Vector3.zero, GameObject.Find("CameraRig").transform.position);
        DialogController.Instance.StartDialog(Resources.Load<DialogPart>("DialogParts/Union"));
        Run("wait 2", "key Space", "wait 1", "key Space", "wait 1");
        Run("click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)#2", "click Canvas/Dialog/DialogPanel/Content/DialogButton(Clone)#2", "wait 2"); // the second choice, then Close
        // After the union dialog the line's task index is 100000.
        Assert.Equal(100000, Resources.Load<TaskLine>("TaskLines/Build").GetTaskIndex());
        // The finished task is no longer shown.
        Assert.DoesNotContain("Talk to the union", Run("screen"));
    }

    /// <summary>The program's frames wait for the game's background saves (Player.Frame); these frames do not, so a
    /// test waits here until the running and the put-off saves are written (before leaving a scene, so that its own
    /// save starts at once, and after it, before the restore reads it).</summary>
    static void AwaitSaves()
    {
        // saveTasks holds the running saves by key and needToSaveData the put-off ones, both
        // private statics read by reflection.
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        var running = (System.Collections.Generic.Dictionary<string, System.Threading.Tasks.Task>)typeof(ProfileManager).GetField("saveTasks", flags).GetValue(null);
        var putOff = (System.Collections.IDictionary)typeof(ProfileManager).GetField("needToSaveData", flags).GetValue(null);
        // Each pass waits for all running saves and then steps a frame so that put-off saves can
        // start; it ends only when none are running and none are put off.
        while (running.Values.Any(t => !t.IsCompleted) || putOff.Count > 0)
        {
            System.Threading.Tasks.Task.WaitAll(running.Values.ToArray());
            Player.Frame();
        }
    }

    [Fact]
    public void QuestProgressSurvivesAReloadOfTheRun()
    {
        if (Isolated.Fork(this)) return;
        new ActivateQuestLine().Set("questLine", Resources.Load<TaskLine>("TaskLines/Build")).Activate();
        Run("wait 1", "click Canvas/Cards/Card0", "mouse 0 1 0", "wait 1");
        // Before the reload, so the scene's own save on leaving starts with nothing queued ahead
        // of it.
        AwaitSaves();
        SceneManager.Load(GamePlayBuilder.Name);
        // After the reload, so that the restore reads the finished save.
        AwaitSaves();
        // The factory count is restored at 0/2 from the save and not started again at the house
        // task.
        Assert.Contains("Text \"Build factories: 0/2\"", Run("wait 3", "screen"));
    }

    [Fact]
    public void ASavedHandSmallerThanTheSceneCardsRestoresIntoTheFirstCards()
    {
        if (Isolated.Fork(this)) return;
        // DeckSaver's mediator is private and static, so it is fetched by reflection; setting it
        // is the load path.
        var saver = (ISimpleCollection<System.Collections.Generic.KeyValuePair<Card, DeckSaver.CardSaveType>>)typeof(DeckSaver)
            .GetMethod("GetSaveLoadedMediator", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
        var house = Resources.Load<Card>("Cards/House");
        var tax = Resources.Load<Card>("Cards/Tax");
        // The save holds one deck card and one hand card, fewer than the scene has card slots.
        saver.Set(new[] { new System.Collections.Generic.KeyValuePair<Card, DeckSaver.CardSaveType>(house, DeckSaver.CardSaveType.Deck), new(tax, DeckSaver.CardSaveType.Hand) });
        // Only the card marked Deck ends up in the deck.
        Assert.Equal(new[] { house }, CardManager.GetBasePool().GetDeck());
        // Inactive card views are searched too, since the restored hand card may be on one of
        // them.
        Assert.Contains(UnityEngine.Object.FindObjectsByType<CardUI>(FindObjectsInactive.Include, FindObjectsSortMode.None), c => c.Card == tax);
    }

    [Fact]
    public void ValueAndActivationTasksCompleteInTurnAndTheLastEndsTheLine()
    {
        if (Isolated.Fork(this)) return;
        var line = Resources.Load<TaskLine>("TaskLines/Main");
        // Work starts at 130 so that the workers task counts from there.
        Value("Work").Set(130);
        Value("Bus").Set(150); // the bus task reached
        // The task counts what was gained since it began: 130 shows 0/20, 145 shows 15/20, and 150
        // completes it.
        Assert.Contains("Text \"Gain workers: 0/20\"", Run("wait 1", "screen"));
        Value("Work").Add(15);
        Assert.Contains("Text \"Gain workers: 15/20\"", Run("wait 1", "screen"));
        Value("Work").Add(5);
        Assert.Contains("Text \"Wake the heart: 0/1\"", Run("wait 1", "screen"));
        // Invoking the heart's activation event completes the last task and ends the line, whose
        // task index becomes 100000.
        Resources.Load<ActivateBuildingType>("BuildingTypes/HeartA").OnBuildingActivated.Invoke();
        Assert.Equal(100000, line.GetTaskIndex());
        var build = Resources.Load<TaskLine>("TaskLines/Build");
        Field<System.Collections.Generic.List<Task>>(build, "tasks")[0].IsUnsavable = true; // started outside a load, it starts at itself
        new ActivateQuestLine().Set("questLine", build).Activate();
        Assert.Contains("Text \"Build a house\"", Run("wait 1", "screen"));
    }

    [Fact]
    public void RisingDataCubesOfferABonusAndThePickAppliesIt()
    {
        if (Isolated.Fork(this)) return;
        // One data cube is enough for the first bonus set.
        Value("DataCubes").Set(1);
        var screen = Run("wait 1", "screen");
        Assert.Contains("bonusTitleText \"Overtime\"", screen);
        Assert.Contains("bonusTitleText \"Subsidy\"", screen);
        // The first bonus is picked and the choice closes.
        Assert.DoesNotContain("Bonus(Clone)", Run("click Canvas/Bonuses/Choice/Bonus(Clone)", "wait 1", "screen"));
        Assert.Equal(105, Value("Work").Get());
        // Work rises to 105 while Bus stays at 100, so only the picked bonus is applied.
        Assert.Equal(100, Value("Bus").Get());
    }

    [Fact]
    public void BonusEventsPlaceBuildingsAndWeeksPlaceDataCubes()
    {
        if (Isolated.Fork(this)) return;
        var factories = Resources.Load<BuildingType>("BuildingTypes/Factory");
        var cubes = Resources.Load<BuildingType>("BuildingTypes/DataCube");
        // One bonus building is placed where the game chooses and one is forced at (-6, -6).
        new StartBonusBuilding { Plan = Resources.Load<ConstructionPlan>("Plans/Factory") }.Activate();
        new StartForceBonusBuilding { Plan = Resources.Load<ConstructionPlan>("Plans/Factory"), Position = new Vector2Int(-6, -6) }.Activate();
        Run("wait 1");
        // Four factories in all, counting those already in the scene.
        Assert.Equal(4, BuildingManager.GetPositions(factories).Length);
        Assert.Contains(new Vector2Int(-6, -6), BuildingManager.GetPositions(factories));
        var cubeCount = BuildingManager.GetPositions(cubes).Length;
        // Week 1 makes the game place data cubes.
        Value("Week").Set(1);
        Run("wait 1");
        // The count is compared with the count taken before, so cubes already on the map do not
        // matter.
        Assert.Equal(cubeCount + 2, BuildingManager.GetPositions(cubes).Length);
    }

    [Fact]
    public void ChoiceEventsOfferBonusesAndCardsPreviewedOnHover()
    {
        if (Isolated.Fork(this)) return;
        // The private title key and bonus list are set on the event, filled from the CubesA set.
        new ShowBonusesChoise().Set("bonusTitleKey", "Title_Bonus").Set("bonusAssets", Resources.Load<BonusAssetSet>("BonusSets/CubesA").Get().ToList()).Activate();
        Assert.Contains("bonusTitleText \"Police\"", Run("wait 1", "screen"));
        Run("click Canvas/Bonuses/Choice/Bonus(Clone)", "wait 1");
        // The Police bonus takes Bus to 110.
        Assert.Equal(110, Value("Bus").Get());
        var choice = new ShowCardBonusesChoise { cards = { Resources.Load<Card>("Cards/Office"), Resources.Load<Card>("Cards/Tax") } };
        choice.Set("bonusTitleKey", "Title_Card").Activate();
        Assert.Contains("Title \"Title_Card\"", Run("wait 1", "screen"));
        // The second child of the choice is the Tax card.
        var tax = GameObject.Find("Canvas/Bonuses/Choice").transform.GetChild(1).GetComponent<ChoosableBonusUI>();
        tax.OnPointerEnter(null);
        Assert.Contains("coliderImage", Run("wait 1", "screen"));
        // Hovering raises the card to y 40, and leaving it brings it back to 0.
        Assert.Equal(40, tax.transform.position.y);
        tax.OnPointerExit(null);
        Run("wait 1");
        Assert.Equal(0, tax.transform.position.y);
        Run("click Canvas/Bonuses/Choice/Bonus(Clone)#2", "wait 1");
        // The chosen card goes on top of the deck.
        Assert.Equal("Tax", CardManager.GetBasePool().GetDeck().First().name);
    }

    [Fact]
    public void TheDeckPanelDeletesACardOnYesOnly()
    {
        if (Isolated.Fork(this)) return;
        var pool = CardManager.GetBasePool();
        // Counts a card by name across the deck and the release pile.
        int Count(string name) => pool.GetDeck().Concat(pool.GetRelease()).Count(c => c.name == name);
        var factories = Count("Factory");
        new OpenDeleteCardPannel().Activate();
        var screen = Run("wait 1", "screen");
        Assert.Contains("CardDeleteText", screen);
        Assert.Contains("bonusTitleText \"Factory\"", screen); // sorted by name, Factory first
        Assert.Contains("Yes [button]", Run("click Canvas/DeckPanel/contentRoot/DeckCard(Clone)", "screen"));
        Run("click Canvas/DeckPanel/DeleteConfirmation/No");
        // No leaves the count unchanged.
        Assert.Equal(factories, Count("Factory"));
        // Lists the card names shown in the hand, in order, to compare before and after the
        // deletion.
        string Hand() => string.Join(" ", GameObject.Find("Canvas/Cards").GetComponentsInChildren<CardUI>().Select(c => c.Card.name));
        var hand = Hand();
        // Yes closes the panel.
        Assert.DoesNotContain("DeckPanel", Run("click Canvas/DeckPanel/contentRoot/DeckCard(Clone)", "click Canvas/DeckPanel/DeleteConfirmation/Yes", "screen"));
        // Yes removes one factory.
        Assert.Equal(factories - 1, Count("Factory"));
        Assert.Equal(hand, Hand()); // the hand holds none of the deleted card and keeps its cards
    }

    [Fact]
    public void TextEventsAreDrawnByWeightIntoTheGraveyardWhichRefillsWhenNothingCanBeDrawn()
    {
        if (Isolated.Fork(this)) return;
        var controller = TextGameEventController.Instance;
        // The controller's private draw list and graveyard.
        var deck = Field<System.Collections.Generic.List<TextGameEvent>>(controller, "textGameEvents");
        var graveyard = Field<System.Collections.Generic.List<TextGameEvent>>(controller, "graveyard");
        Value("LevelValues/Statuses/Crime").Set(2); // the strike's weight 2 - Crime is 0
        controller.PlayRandomEvent();
        // With the strike's weight at 0, the draw takes Blackout into the graveyard and leaves
        // only Strike to draw.
        Assert.Equal(new[] { "Strike" }, deck.Select(e => e.name));
        Assert.Equal(new[] { "Blackout" }, graveyard.Select(e => e.name));
        controller.PlayRandomEvent();
        // With nothing drawable, a second draw leaves both lists as they were.
        Assert.Equal(new[] { "Strike" }, deck.Select(e => e.name));
        Assert.Equal(new[] { "Blackout" }, graveyard.Select(e => e.name));
        new AddTextGameEvent { textGameEvent = Resources.Load<TextGameEvent>("TextGameEvents/Blackout") }.Activate();
        controller.PlayRandomEvent();
        // After a new Blackout is added, the draw takes it too, and the graveyard holds two.
        Assert.Equal(new[] { "Blackout", "Blackout" }, graveyard.Select(e => e.name));
    }

    [Fact]
    public void EachNewDataCubeStepOffersTheNextBonusSetOnce()
    {
        if (Isolated.Fork(this)) return;
        Value("DataCubes").Set(1);
        // The first cube step offers its set, and the first bonus is picked.
        Run("wait 1", "click Canvas/Bonuses/Choice/Bonus(Clone)", "wait 1");
        Value("DataCubes").Set(1);
        // Setting the same count again offers nothing, so a step is offered once.
        Assert.DoesNotContain("Bonus(Clone)", Run("wait 1", "screen"));
        Value("DataCubes").Set(2);
        var screen = Run("wait 1", "screen");
        Assert.Contains("bonusTitleText \"Police\"", screen);
        // The second step offers the next set, and the CubeBonuses value counts the steps offered
        // so far.
        Assert.Equal(2, Value("Bonuses/CubeBonuses").Get());
    }

    [Fact]
    public void TheCardResetWaitsForItsCooldown()
    {
        if (Isolated.Fork(this)) return;
        var reset = GameObject.Find("Canvas/ResetCards").GetComponent<UnityEngine.UI.Button>();
        // The reset button is disabled while the cooldown runs.
        Assert.False(reset.enabled);
        Value("Day").Set(4);
        // Day 4 ends the cooldown and enables the button.
        Assert.True(reset.enabled);
        Assert.Contains("Counter \"4\"", Run("click Canvas/ResetCards", "screen"));
        // Using the reset shows a counter of 4 and disables the button for the next cooldown.
        Assert.False(reset.enabled);
    }
}
