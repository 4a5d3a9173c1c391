/*
 * Sets up a game scene. Awake clears the static registries and refills them from the inspector
 * lists: events, patterns, priority cards, then the normal cards, whose combined order becomes the
 * deck default. It also advances the run counter when no building progress is saved. Start lays
 * out the start grid and the main building and fires the game-start trigger. Outside the tutorial
 * scene it then either restores saved progress in a coroutine with a loading bar or begins a fresh
 * run. The profile is saved on destroy and on quit.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStarter : SerializedMonoBehaviour
{
    public ContextKey GameStart;
    public ConstructionPlan MainBuilding;

    [OdinSerialize] GameValue RunIndex;
    [OdinSerialize] Animator startGameAnimator;
    [OdinSerialize] HeartBuildingsController heartBuildingsController;
    public List<Card> Cards = new List<Card>();
    public List<Card> PriorytyCards = new List<Card>();
    public List<BuildingPattern> buildingPatterns = new List<BuildingPattern>();
    public List<BuildingPatternsSet> buildingPatternsSets = new List<BuildingPatternsSet>();


    [OdinSerialize]
    public List<IGameEvent> events = new List<IGameEvent>();
    [OdinSerialize]
    List<EventResult> onFirstRunStarted = new List<EventResult>();

    void ResetSave()
    {
        BuildingProgresSaver.Reset();
    }

    void Save()
    {
        float fromTime = Time.realtimeSinceStartup;
        ProfileManager.Save();
        // Logs the real seconds the save took.
        Debug.Log($"SAVE time {Time.realtimeSinceStartup- fromTime}");
    }

    void Awake()
    {
        // The list is static, so clearing it drops throwers left over from an earlier load of a
        // scene.
        HeartBuildingsController.animatorTriggerThrowers.Clear();
        // This runs before the increment below. On a fresh game, 0 triggers NewGame and then
        // becomes 1, so the RunIndex == 1 branch in Start fires onFirstRunStarted.
        if (RunIndex.Get() == 0)
        {
            heartBuildingsController.NewGame();
        }

        // The counter only moves when there is no saved building progress, so reloading a saved
        // run keeps its index, and the tutorial scene never counts.
        if (BuildingProgresSaver.IsEmpty())
        {
            if (SceneManager.GetActiveScene().name != "TutorialScene")
            {
                RunIndex.Add(1);
            }
        }
        // FillPriorytyCards resets CardManager, so it must come before FillCards, which ends by
        // storing the combined deck as the default.
        FillEvents();
        FillPatterns();
        FillPriorytyCards();
        FillCards();
        
    }

    void FillEvents()
    {
        EventSystem.Clear();
        foreach (var gameEvent in events)
        {
            gameEvent.Activate();
        }
    }

    void FillPatterns()
    {
        foreach (var pattern in buildingPatterns)
        {
            PatternSystem.Add(pattern);
        }
        foreach (var patterns in buildingPatternsSets)
        {
            patterns.Activate();
        }
    }

    void Start()
    {
        BuildingManager.FillEmpty(Vector2Int.zero, 10, 10);
        BuildingManager.Build(Vector2Int.zero, MainBuilding.GetOffsetTypePair(0), Quaternion.identity);
        EventSystem.ThrowTrigger(GameStart);
        // SFX stays muted through setup and is unmuted only at the end of the fresh-run branch or
        // in OnRestoreComleate. Neither of these runs in the tutorial scene.
        SoundController.SetSFXMute(true);
        if (RunIndex.Get() == 1)
        {
            foreach (var evnt in onFirstRunStarted)
            {
                evnt.Activate();
            }
        }
        
        BuildingManager.FillEmptyStart();

        if (SceneManager.GetActiveScene().name != "TutorialScene")
        {
            if (!BuildingProgresSaver.IsEmpty())
            {
                // The loading bar is found by the child names Fill_BG/fill, and Restore's progress
                // callback writes its fillAmount.
                var fill = startGameAnimator.transform.Find("Fill_BG").Find("fill").GetComponent<UnityEngine.UI.Image>();
                AchievementManager.Instance?.OnLoadStarted();
                // StartCoroutine returns at the first yield, so the code after this, including
                // ApplyAllActive, runs before the restore has finished.
                StartCoroutine(BuildingProgresSaver.Restore(OnRestoreComleate, (t) => fill.fillAmount = t));
            }
            else
            {
                // A fresh run passes false to LateStart, while a finished restore passes true.
                StartCoroutine(TaskManager.Instance.LateStart(false));
                heartBuildingsController.NewRun();
                startGameAnimator.enabled = true;
                StartCoroutine(heartBuildingsController.LateHackingAnimationInvoke());
                SoundController.SetSFXMute(false);
            }
            MetaProgressionBonusAsset.ApplyAllActive();
        }
         
    }

    void OnRestoreComleate()
    {
        // The profile is loaded only after the buildings have been restored, and only then are the
        // camera and panel queue released.
        ProfileManager.Load();
        CameraController.IsPaused = false;
        PanelQueue.LevelLoad = false;
        PanelQueue.TryActivateNext();
        StartCoroutine(TaskManager.Instance.LateStart(true));
        startGameAnimator.enabled = true;
        AchievementManager.Instance?.OnLoadFinished();
        heartBuildingsController.ActivateHackingAnimations();     
        SoundController.SetSFXMute(false);
    }

    void FillPriorytyCards()
    {
        CardManager.Reset();
        foreach (var card in PriorytyCards.Reverse<Card>())
        {
            CardManager.AddFirst(card);
        }
    }

    void FillCards()
    {
        foreach (var card in Cards)
        {
            CardManager.Add(card);
        }
        CardManager.SetCurrentStateAsDefault();
    }

    void OnDestroy()
    {
        // Destruction uses Save, while quitting uses SaveNow.
        ProfileManager.Save();
    }

    void OnApplicationQuit()
    {
        ProfileManager.SaveNow();
    }
}
