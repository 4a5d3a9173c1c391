/*
 * The tutorial: the game-play scene with its run starter and random map given way to the tutorial's
 * (TutorialGameStarter, TutorialBonusGenerator with a fixed 9x9 map), the message panel, a hint and
 * the TutorialController with one part of each kind; at its end the tutorial counts as passed and
 * the game goes back to the main menu.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static UnityEngine.SceneBuilding;

/// <summary>
/// Builds the game-play scene first, then swaps its starter and generator for the tutorial's and
/// adds the tutorial objects.
/// </summary>
public static class TutorialScene
{
    public const string Name = "TutorialScene";

    /// <summary>
    /// A shortcut for Resources.Load, used for every asset here.
    /// </summary>
    static T Load<T>(string path) where T : Object => Resources.Load<T>(path);

    public static void Build()
    {
        GamePlayBuilder.Build();
        // These Find calls rely on the game-play build having made objects named GameStarter,
        // BonusGenerator and Canvas. Find returns null for a missing name.
        var starter = GameObject.Find("GameStarter").GetComponent<GameStarter>();
        var generator = GameObject.Find("BonusGenerator").GetComponent<BonusGenerator>();
        // The private emptyBuilding field is read by reflection, while the generator still exists.
        var empty = (Transform)typeof(BonusGenerator).GetField("emptyBuilding", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(generator);
        var canvas = GameObject.Find("Canvas").transform;

        // The fixed map: empty cells, with gray buildings in three corners
        var grayTypes = new BuildingType[9, 9];
        var grayPrefabs = new Transform[9, 9];
        // Every one of the 81 cells gets the empty prefab. Row is i / 9 and column is i % 9, so i
        // = 10 fills [1, 1].
        foreach (var i in Enumerable.Range(0, 81)) grayPrefabs[i / 9, i % 9] = empty;
        // Only three corners get gray buildings; (8, 0) stays empty. The grayTypes of every other
        // cell stay null.
        foreach (var (x, y) in new[] { (0, 0), (0, 8), (8, 8) })
        {
            grayTypes[x, y] = Load<BuildingType>("BuildingTypes/Gray");
            grayPrefabs[x, y] = Load<Transform>("Prefabs/Buildings/neutralGray");
        }
        Make("TutorialBonusGenerator", null, typeof(TutorialBonusGenerator)).GetComponent<TutorialBonusGenerator>()
            .Set("emptyBuilding", empty).Set("DataCubeBonus", Load<BuildingType>("BuildingTypes/DataCube"))
            .Set("grayTypes", grayTypes).Set("grayPrefabs", grayPrefabs);
        Make("TutorialGameStarter", null, typeof(TutorialGameStarter)).GetComponent<TutorialGameStarter>()
            .Set("GameStart", ContextKey.Get("GameStart")).Set("MainBuilding", Load<ConstructionPlan>("Plans/Main"))
            .Set("RunIndex", Load<GameValue>("GameValues/RunIndex"))
            .Set("startGameAnimator", starter.GetType().GetField("startGameAnimator", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(starter))
            .Set("heartBuildingsController", Load<HeartBuildingsController>("HeartBuildings"))
            .Set("PriorytyCards", new[] { "House", "House", "House", "Factory" }.Select(c => Load<Card>("Cards/" + c)).ToList())
            .Set("Cards", new[] { "House", "Factory", "Office" }.Select(c => Load<Card>("Cards/" + c)).ToList())
            .Set("events", new IGameEvent[] { Load<HardEvent>("HardEvents/EndOfTurn"), Load<GameEvent>("GameEvents/StartValues") }.ToList());
        // Both originals are removed only after their values have been read. DestroyImmediate
        // takes them out at once rather than at the end of the frame.
        Object.DestroyImmediate(starter.gameObject);
        Object.DestroyImmediate(generator.gameObject);

        // The message panel, the hint and the way back to the menu
        var view = Make("TutorialView", canvas, typeof(TutorialView));
        view.GetComponent<TutorialView>().Views();
        Make("Frame", view.transform, typeof(Image), typeof(AnimatedTutorialFrame)); // a frame that pulses round the message
        view.SetActive(false);
        var hint = Make("Hint", canvas, typeof(Image), typeof(TutorialHint));
        // The key itself is written as the hint text.
        Make("Text", hint.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "Tutorial_Hint";
        hint.GetComponent<TutorialHint>().Set("hintImage", hint.GetComponent<Image>());
        hint.SetActive(false);
        // The BackToMenu mover sits at the root with no button. Only the final tutorial part calls
        // its Move.
        var back = Make("BackToMenu", null, typeof(ButtonSceneMove)).GetComponent<ButtonSceneMove>();

        // The parts, one of each kind, in order
        var controller = Make("Tutorial", null, typeof(TutorialController)).GetComponent<TutorialController>();
        // CameraRig is the target of both the move and the rotate parts.
        var rig = GameObject.Find("CameraRig").transform;
        controller.Set("IsTutorialPass", Load<GameValue>("GameValues/TutorialPassed"))
            .Set("positions", new[] { new Vector2Int(1, 0), new Vector2Int(2, 0), new Vector2Int(2, 1) }.ToList())
            .Set("tutorialParts", new TutorialPart[] {
                new TutorialPartAddBuilding().Set("position", new Vector3Int(3, 0, 0)).Set("plan", Load<ConstructionPlan>("Plans/Hearts/Heart0")),
                Event(controller, "SetNextAvailableCell"),
                Task(new TutorialPartBuilding(), "Tutorial_BuildHouse", 1).Set("targetCard", Load<BuildingCard>("Cards/House")),
                Event(controller, "SetAllNextAvailableCell"),
                Task(new TutorialPartActivateBuilding(), "Tutorial_ActivateHeart", 1).Set("targetBuilding", Load<ActivateBuildingType>("BuildingTypes/HeartA")),
                Task(new TutorialPartChangePosition(), "Tutorial_MoveCamera", 0.00001f).Set("target", rig),
                Task(new TutorialPartChangeRotation(), "Tutorial_RotateCamera", 1).Set("target", rig),
                SimpleEvent(new StartDialog().Set("dialogPart", Load<DialogPart>("DialogParts/Start"))),
                Task(new TutorialPartEndDialog(), "Tutorial_ReadDialog", 1).Set("targetDialog", Load<DialogPart>("DialogParts/Start")),
                Event(controller, "CheckAvailableAroundRight"),
                Task(new TutorialPartGameValueChange(), "Tutorial_NextDay", 1).Set("target", Load<GameValue>("GameValues/Day")),
                Event(controller, "CheckAvailableAll"),
                Task(new TutorialPartGameValue(), "Tutorial_FourBuildings", 4).Set("target", Load<GameValue>("GameValues/Day")),
                Event(hint.GetComponent<TutorialHint>(), "ShowHint"),
                Task(new TutorialPartWaitDisableObject(), "Tutorial_CloseHint", 1).Set("targetObject", hint),
                SimpleEvent(new SetValue().Set("gameValue", Load<GameValue>("GameValues/TutorialPassed")).Set("Value", 1f)),
                Event(controller, "OnExit", back, "Move") }.ToList());
    }

    /// <summary>
    /// Sets the message key and the target value on any task part.
    /// </summary>
    static TutorialPart Task(TutorialPartTask part, string textKey, float targetValue) =>
        part.Set("textKey", textKey).Set("targetValue", targetValue);

    /// <summary>
    /// Builds a UnityEvent with one persistent listener, or two when target2 is given. method2 is
    /// used only in that case.
    /// </summary>
    static TutorialPart Event(Object target, string method, Object target2 = null, string method2 = null)
    {
        var onActivate = new UnityEvent();
        onActivate.AddPersistentListener(target, method);
        if (target2 != null) onActivate.AddPersistentListener(target2, method2);
        return new TutorialPartEvent().Set("OnActivate", onActivate);
    }

    /// <summary>
    /// Wraps a single EventResult in a SimpleEvent for the part's OnActivate.
    /// </summary>
    static TutorialPart SimpleEvent(EventResult result)
    {
        var simpleEvent = new SimpleEvent();
        simpleEvent.AddEventResult(result);
        return new TutorialPartSimpleEvent().Set("OnActivate", simpleEvent);
    }
}
