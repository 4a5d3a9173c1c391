/*
 * Tests meta progression: how the scores of a run feed the meta scene, how bonuses unlock against
 * meta values, and how the next scene is picked. Each test first calls Isolated.Fork, so its body
 * runs again in a fresh load of the game, and the constructor, guarded by Isolated.Inside, sets
 * things up only in that load. LoadSave builds a save in the form GameSerializer.Deserialize
 * reads, one JSON string for each loader key, so a test starts from chosen meta values, activated
 * bonuses, task lines and last-run events. Value and Bonus fetch loaded assets; Commands.Run and
 * Player drive the scenes and print screens, and SceneBuilding's Make assembles objects by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Commands;
using static UnityEngine.SceneBuilding;

public class MetaProgression
{
    public MetaProgression()
    {
        // The outer instance only forks, so all setup is done in the fresh load.
        if (!Isolated.Inside) return;
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        Isolated.NewConfigFolder();
        Program.RegisterScenes();
        // The ??= keeps an instance that this load already holds.
        AllLoadedResources.Instance ??= Resources.Load<AllLoadedResources>("AllLoadedResources");
        GameValueSaveSystem.Init();
        // The sound object is made once per load and kept across scene loads; a later instance in
        // the same load skips making a second one.
        if (sound) return;
        sound = new GameObject("Sound");
        UnityEngine.Object.DontDestroyOnLoad(sound);
        sound.AddComponent<SoundController>().Init(Resources.Load<SoundControllerSettings>("Settings/SoundControllerSettings"));
    }

    static GameObject sound;

    /// <summary>Loads a save as ProfileManager does: each loader's part holds that loader's list as JSON.</summary>
    static void LoadSave(object values, object bonuses = null, object taskLines = null, object events = null) =>
        GameSerializer.Deserialize(JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            ["GameValueSaveSystemGameValue"] = JsonConvert.SerializeObject(values),
            ["MetaProgressionBonusAsset"] = JsonConvert.SerializeObject(bonuses ?? new string[0]),
            ["TaskManagerTaskLine"] = JsonConvert.SerializeObject(taskLines ?? new object[0]),
            ["LastRunEventsViewTextGameEvent"] = JsonConvert.SerializeObject(events ?? new object[0]),
        }));

    static float Value(string path) => Resources.Load<GameValue>(path).Get();
    static MetaProgressionBonusAsset Bonus(string name) => Resources.Load<MetaProgressionBonusAsset>("MetaBonuses/" + name);

    [Fact]
    public void ScoresPlayedInARunCountIntoTheMetaSceneAndUnlockBonusesThatTheSaveKeepsForTheNextRun()
    {
        if (Isolated.Fork(this)) return;
        // MetaElite starts at 45; the task lines and the last-run events set here are what the
        // quest and event screens show later.
        LoadSave(new[] { new { Key = "MetaElite", Value = 45 } },
            taskLines: new[] { new { Key = "QuestsElite", Value = 0 }, new { Key = "QuestsWorker", Value = 100000 } },
            events: new[] { new { Key = "Strike", Value = 1 }, new { Key = "Investor", Value = 0 } });
        GamePlay.NewRun();
        CardManager.AddFirst(Resources.Load<Card>("Cards/Grant"));
        Run("click Canvas/Cards/Card1", "wait 1", "click Canvas/Cards/Card1", "wait 1"); // the Grant of the hand, then the one stacked on the deck
        // Each of the two Grants played adds to the run's Elite score, which reaches 10.
        Assert.Equal(10, Value("GameValues/LevelValues/Score/ScoreElite"));
        // Chooses the dialog that the meta scene opens with.
        Resources.Load<MetaDialogHolder>("Dialogs/MetaDialogHolder").dialog = Resources.Load<DialogPart>("Dialogs/End/Bankrupt");
        SceneManager.Load(MetaProgressionScene.Name);
        // The finally destroys the meta scene's root objects even when an assertion fails, before
        // the save is read back.
        try
        {
            Assert.Contains("Replica \"Dialog_Bankrupt_Advisor_1\"", Run("wait 1", "screen"));
            // Space moves the dialog from the advisor's line to the mayor's line.
            Assert.Contains("Replica \"Dialog_Bankrupt_Mayor_2\"", Run("key Space", "wait 1", "screen"));

            // A second Space ends the dialog; the quest progress then shows the Elite score of 10
            // from this run, and the worker quest's line.
            var quests = Run("key Space", "wait 5", "screen");
            Assert.DoesNotContain("DialogPanel", quests);
            Assert.Contains("\"Elite score 10\"", quests);
            Assert.DoesNotContain("Elite score 20", quests);
            Assert.Contains("\"Workers score 40\"", quests);

            // A click moves from the quest progress to the last-run events; ten seconds later the
            // event titles are still shown, so only Continue leaves them.
            var events = Run("mouse 0", "wait 4", "screen");
            Assert.DoesNotContain("QuestProgress", events);
            Assert.Contains("eventTitleText \"Strike\"\n          eventSolutionText \"Refuse\"", events);
            Assert.Contains("eventSolutionText \"Accept\"", events);
            Assert.Contains("eventTitleText", Run("wait 10", "screen"));

            var counting = Run("click Canvas/LastRunEvents/Continue", "wait 2.5", "screen");
            Assert.DoesNotContain("LastRunEvents", counting);
            Assert.Contains("Score \"55\"", Run("mouse 0", "mouse 0", "screen")); // counted up from the save's 45

            var end = Run("wait 5", "screen");
            // 55 against the Elite scale fills it to 0.1 and passes EliteSalon's score but not
            // BusinessPatron's.
            Assert.Contains("Elite [fill 0.1]", end);
            Assert.Contains("bonusTitleText \"Bonus_EliteSalon\"", end);
            Assert.DoesNotContain("Bonus_BusinessPatron", end);
        }
        finally
        {
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.scene == SceneManager.GetActiveScene())) UnityEngine.Object.DestroyImmediate(t.gameObject);
        }

        // The state goes through its saved text: serialized, then cleared with an empty save, then
        // read back, so the checks below rest on what the save holds.
        var save = GameSerializer.Serialize();
        GameSerializer.Deserialize("");
        GameSerializer.Deserialize(save);
        Assert.Equal(55, Value("GameValues/MetaValues/MetaElite"));
        // The meta value keeps 55 while the run's Elite score is back to 0 for the next run.
        Assert.Equal(0, Value("GameValues/LevelValues/Score/ScoreElite"));
        Assert.True(Bonus("EliteSalon").IsActivated);
        Assert.False(Bonus("BusinessPatron").IsActivated);
        MetaProgressionBonusAsset.ApplyAllActive();
        // Applying the active bonuses gives the next run the EliteSalon bonus: an Elite score of
        // 5.
        Assert.Equal(5, Value("GameValues/LevelValues/Score/ScoreElite"));
    }

    [Fact]
    public void ABonusUnlocksOnceItsScoreIsPassedAndOnlyOnce()
    {
        if (Isolated.Fork(this)) return;
        // MetaBusiness 75 and MetaElite 80, with EliteSalon already activated in the save.
        LoadSave(new[] { new { Key = "MetaBusiness", Value = 75 }, new { Key = "MetaElite", Value = 80 } }, bonuses: new[] { "EliteSalon" });
        MetaProgressionUI ui = null;
        // Builds a small meta UI by hand: the bonus prefab under an inactive Prefabs object, a
        // Bonuses root, and three bonus assets; the UI is disabled so its Unity callbacks do not
        // run and only the direct ShowBonuses call acts.
        Player.Build(() =>
        {
            var prefabs = Make("Prefabs");
            prefabs.SetActive(false);
            ui = Make("Meta", null, typeof(MetaProgressionUI)).GetComponent<MetaProgressionUI>()
                .Set("metaProgressionBonusAssets", new[] { Bonus("BusinessPatron"), Bonus("BusinessMagnate"), Bonus("EliteSalon") })
                .Set("bonusRootTransform", Make("Bonuses").transform)
                .Set("bonusPrefab", Make("Bonus", prefabs.transform, typeof(BonusUI)).GetComponent<BonusUI>().Views());
            ui.enabled = false;
        });
        Player.Call(ui, "ShowBonuses");
        Player.Wait(1);

        // BusinessPatron is passed now and shown; BusinessMagnate is not passed; EliteSalon stays
        // active but is not shown again, as it was already unlocked.
        Assert.True(Bonus("BusinessPatron").IsActivated);
        Assert.False(Bonus("BusinessMagnate").IsActivated);
        Assert.True(Bonus("EliteSalon").IsActivated);
        Assert.Contains("Bonus_BusinessPatron", Player.Screen());
        Assert.DoesNotContain("Bonus_EliteSalon", Player.Screen());
        // Removes the hand-built objects so that they leave nothing in the scene.
        foreach (var name in new[] { "Meta", "Bonuses", "Prefabs" }) UnityEngine.Object.DestroyImmediate(GameObject.Find(name));
    }

    [Fact]
    public void TheNextSceneIsTheFirstByPriorityThatMayFollowTheCurrentOneAndSingleUseScenesAreDropped()
    {
        if (Isolated.Fork(this)) return;
        // This local Make hides SceneBuilding's Make and sets the private priority and single-use
        // fields on a new scene.
        Scene Make<T>(int priority, bool singleUse) where T : Scene, new() => new T().Set("priority", priority).Set("isSingleUse", singleUse);
        var menu = Make<IntermediateScene>(0, false);
        var firstRun = Make<GamePlayScene>(20, true);
        var secondRun = Make<GamePlayScene>(10, true);
        var meta = Make<MetaprogresScene>(5, false);
        var scenes = (ISimpleCollection<Scene>)ProgressManager.GetSaveLoadedMediator();
        // The list is stored out of priority order, so the pick cannot rely on list order.
        scenes.Set(new[] { menu, secondRun, meta, firstRun });
        // GetNextScene is private and static, so it is called through reflection; OnLoad records
        // each pick as the current scene.
        var getNext = typeof(ProgressManager).GetMethod("GetNextScene", BindingFlags.NonPublic | BindingFlags.Static);

        var order = new List<Scene>();
        ProgressManager.OnLoad(menu);
        for (int i = 0; i < 5; i++)
        {
            order.Add((Scene)getNext.Invoke(null, null));
            ProgressManager.OnLoad(order[i]);
        }

        // From the menu, the first run with priority 20 comes first, then the meta scene, then the
        // second run with 10, the meta scene again, and at last the menu.
        Assert.Equal(new[] { firstRun, meta, secondRun, meta, menu }, order);
        // Both single-use runs are gone from the list once loaded; the menu and meta scene stay.
        Assert.Equal(new[] { menu, meta }, scenes.Get());
        // Empties the list so that nothing else in this load sees these scenes.
        scenes.Set(new Scene[0]);
    }
}
