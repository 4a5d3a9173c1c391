/*
 * Sets up the tutorial scene. Awake does the same registry setup as the main game starter: events,
 * patterns, priority cards, then cards stored as the deck default. Start places only the main
 * building, fires the game-start trigger and unmutes SFX at once. There is no empty-area fill at
 * the origin, no save restore, no first-run events and no saving on exit.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine;

public class TutorialGameStarter : SerializedMonoBehaviour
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

    void Awake()
    {
        // When the active scene is TutorialScene the increment below is skipped, so a RunIndex of
        // 0 stays 0 and NewGame runs again on every load.
        if (RunIndex.Get() == 0)
        {
            heartBuildingsController.NewGame();
        }

        if (BuildingProgresSaver.IsEmpty())
        {
            if (SceneManager.GetActiveScene().name != "TutorialScene")
            {
                RunIndex.Add(1);
            }
        }
        // FillEvents clears the event registry before activating events. FillPriorytyCards resets
        // CardManager, so it has to run before FillCards.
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
        // Builds the main building at the origin using offset pair 0, with no rotation.
        BuildingManager.Build(Vector2Int.zero, MainBuilding.GetOffsetTypePair(0), Quaternion.identity);
        EventSystem.ThrowTrigger(GameStart);
        // SFX is unmuted straight away, because this scene has no loading step to wait for.
        SoundController.SetSFXMute(false);
        BuildingManager.FillEmptyStart();
    }

    void FillPriorytyCards()
    {
        CardManager.Reset();
        // With AddFirst inserting at the front, walking the list in reverse leaves the priority
        // cards on top in their listed order. For [A,B,C], C goes in first, then B, then A.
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
        // Stores the deck as its default only after both the priority cards and the normal cards
        // are in.
        CardManager.SetCurrentStateAsDefault();
    }
}
