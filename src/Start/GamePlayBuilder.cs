/*
 * The game-play scene: the camera rig, the grid with the city, the generators and the game starter,
 * and the HUD canvas with the hand of cards, the day pips, the panels (week end, pause, dialog,
 * events, news, deck, end of game) and the value bindings. Building models are prefabs made once
 * and named under Prefabs/Buildings, since the building types that point at them are kept assets.
 */
using System.Linq;
using MainMenuSpace;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using static UnityEngine.SceneBuilding;

public static class GamePlayBuilder
{
    public const string Name = "GamePlay";

    /// <summary>
    /// Every GameValue comes from Resources/GameValues, so Value("Spendings/BusSpending") loads
    /// Resources/GameValues/Spendings/BusSpending. Resources.Load returns the one loaded asset for
    /// a path, so two calls with one name give the same object. This is what lets bindings made in
    /// different places, and the valueTargets keys, meet on one value.
    /// </summary>
    static GameValue Value(string path) => Resources.Load<GameValue>("GameValues/" + path);
    static T Load<T>(string path) where T : Object => Resources.Load<T>(path);
    /// <summary>
    /// Loads each path in order into an array of the same length. A path with no asset of type T
    /// leaves null in its slot; it does not shrink the array.
    /// </summary>
    static T[] All<T>(params string[] paths) where T : Object => paths.Select(Resources.Load<T>).ToArray();
    /// <summary>
    /// The four fractions in one fixed order. Several arrays below are built from it with Select,
    /// so they stay paired element by element, and reordering this list reorders all of them
    /// together.
    /// </summary>
    static readonly string[] Fractions = { "Bus", "Work", "Gover", "Elite" };

    /// <summary>Fills the building model prefabs under Prefabs/Buildings (kept assets) once.</summary>
    static void BuildingModels()
    {
        // Each name is a kept prefab under Resources/Prefabs/Buildings. Only these thirteen are
        // filled; a missing one makes Load return null, and the next line then throws.
        foreach (var name in new[] { "MainBuilding", "House", "Factory", "Office", "Garden", "neutralGray", "BonusDataCube", "Sensor", "HeartA", "HeartB", "Lights", "Mayor", "UnionLeader" })
        {
            var model = Resources.Load<GameObject>("Prefabs/Buildings/" + name);
            // A model that already has a child was filled before, so it is skipped. This keeps a
            // second Build from adding another Mesh and duplicate components to the kept asset.
            if (model.transform.childCount > 0) continue;
            // Every model gets a Mesh child first. The lines below find it, by the name Mesh or as
            // a child Animator, so it must be made before them and keep that name.
            Make("Mesh", model.transform, typeof(MeshRenderer), typeof(Animator), typeof(Optimisation.AnimatorSoftCuller));
            // HeartA gets Index 0, and HeartB or any other name starting with Heart gets 1. The
            // animator handed over is the first Animator found on the model or below it, inactive
            // objects included.
            if (name.StartsWith("Heart")) model.AddComponent<AnimatorTriggerThrower>().Set("Index", name == "HeartA" ? 0 : 1).Set("animator", model.GetComponentInChildren<Animator>(true));
            if (name == "Lights") Lights(model);
            if (name is "House" or "Factory" or "Office") model.AddComponent<BuildingPlaceAnimator>();
            if (name == "neutralGray") model.transform.Find("Mesh").gameObject.AddComponent<Optimisation.OffAnimatorByTime>().Set("workTime", 2f);
            if (name == "BonusDataCube") Make("Icon", model.transform, typeof(SpriteRenderer), typeof(FloatingUpSprite));
            if (name is "Mayor" or "UnionLeader") // a person shows the card it takes above its head, turned to the camera
            {
                // The inner Make puts CardPoint under the model, and the outer one puts Direction
                // under CardPoint, so the model holds a two-level chain.
                Make("Direction", Make("CardPoint", model.transform).transform, typeof(DirectionToMainCamera));
                // Mayor gets a plain CardShower, and UnionLeader gets CardShowerOffset with an
                // _offset of (0, 2, 0). For var to take this conditional's type, CardShowerOffset
                // must convert to CardShower, so the chain below sets the same fields on either.
                var shower = name == "Mayor" ? model.AddComponent<CardShower>() : model.AddComponent<CardShowerOffset>().Set("_offset", new Vector3(0, 2, 0));
                // The card is MeetMayor for the mayor and MeetUnion for the union leader.
                // PassiveCard fills its prefab only on the first call, so both people get the one
                // passive card prefab.
                shower.Set("card", Load<Card>(name == "Mayor" ? "Cards/MeetMayor" : "Cards/MeetUnion")).Set("passiveCardUIPrefab", PassiveCard());
            }
        }
    }

    public static void Build()
    {
        // The models are kept assets, so this runs on every Build; a model filled earlier is left
        // as it is.
        BuildingModels();
        // Templates are parented to this object, which is inactive, so they are inactive in the
        // hierarchy too. The car, particle, card and panel templates handed to other components
        // therefore never run or show on their own.
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);

        // The HUD's buttons and pointer events need an EventSystem in the scene to receive input.
        Make("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem));

        // Camera rig and the city on a grid of unit cells at the origin
        var grid = Make("Grid", null, typeof(Grid)).GetComponent<Grid>();
        // The adjuster and the city animator share this one Grid. The camera controller is given
        // the adjuster at the end of Build.
        var adjuster = Make("BuildingAdjuster", null, typeof(BuildingAdjuster)).GetComponent<BuildingAdjuster>().Set("gridUnity", grid);
        var rig = Make("CameraRig", null, typeof(CameraController));
        var camera = Make("Main Camera", rig.transform, typeof(Camera), typeof(UniversalAdditionalCameraData), typeof(AudioListener));
        camera.tag = "MainCamera";
        // This is a local position, so moving or turning the rig carries the camera with it.
        camera.transform.localPosition = new Vector3(0, 20, -10);
        var fog = Make("FogOfWar", null, typeof(csFogWar), typeof(RefreshFogPosition)); // the level around the camera's start, seen from the rig
        var fogMidPoint = Make("MidPoint", fog.transform).transform;
        // The revealer is the rig, not the camera. The mid point is a child of the fog object, and
        // RefreshFogPosition gets that same mid point and rig.
        fog.GetComponent<csFogWar>().Set("levelData", new csFogWar.LevelData(41, 41)).Set("levelMidPoint", fogMidPoint).Set("revealer", rig.transform).Set("sightRange", 8);
        fog.GetComponent<RefreshFogPosition>().Set("_midPoint", fogMidPoint).Set("_camera", rig.transform);

        var frame = Make("LightFrame", prefabs.transform, typeof(LightFrame));
        var particle = Make("BuildParticle", prefabs.transform, typeof(ParticleSystem), typeof(PEDestoryTimed));
        var empty = Make("neutralEmpty", prefabs.transform, typeof(BoxCollider), typeof(RaycastEnabler));
        empty.GetComponent<RaycastEnabler>().Set("target", Make("Highlight", empty.transform));
        // The city animator gets the frame and particle templates as Transforms, and the same grid
        // as the adjuster.
        Make("City", null, typeof(BuildingAnimator)).GetComponent<BuildingAnimator>()
            .Set("gridUnity", grid).Set("FramePrefab", frame.transform).Set("particle", particle.transform);

        // Loaded once and handed to both the task manager and the game starter, so the two share
        // one HeartBuildingsController asset.
        var heart = Load<HeartBuildingsController>("HeartBuildings");
        // Gray builds grayBuildings by reflection because its element type is non-public and
        // nested in BonusGenerator. It holds one pair: the Gray building type and the neutralGray
        // model.
        Make("BonusGenerator", null, typeof(BonusGenerator)).GetComponent<BonusGenerator>()
            .Set("emptyBuilding", empty.transform)
            .Set("DataCubeBonus", Load<BuildingType>("BuildingTypes/DataCube"))
            .Set("grayBuildings", Gray("Gray", "neutralGray"));
        Make("BonusBuildingGenerator", null, typeof(BonusBuildingGenerator)).GetComponent<BonusBuildingGenerator>()
            .Set("checkPlan", Load<ConstructionPlan>("Plans/Check3x3"))
            .Set("patternCenterType", Load<BuildingType>("BuildingTypes/EmptyCell"))
            .Set("patternPerimetrType", Load<BuildingType>("BuildingTypes/EmptyCell"));
        Make("BonusPersonGenerator", null, typeof(BonusPersonGenerator)).GetComponent<BonusPersonGenerator>()
            .Set("checkPlan3x3", Load<ConstructionPlan>("Plans/Check3x3"))
            .Set("checkPlan1x1", Load<ConstructionPlan>("Plans/Check1x1"))
            .Set("cubeDataBonuses", new[] { Load<CubeDataBonus>("BuildingTypes/DataCube") });
        Make("BonusCubeGenerator", null, typeof(BonusCubeGenerator)).GetComponent<BonusCubeGenerator>()
            .Set("_weekCounter", Value("Week"))
            .Set("_dataBonuses", new System.Collections.Generic.Dictionary<CubeDataBonus, int> { [Load<CubeDataBonus>("BuildingTypes/DataCube")] = 2 });

        // Roads, cars, trains and weather
        var car = Make("Car", prefabs.transform, typeof(Car));
        Make("Roads", null, typeof(RoadAnimator)).GetComponent<RoadAnimator>().Set("carPrefabs", new[] { car.GetComponent<Car>() });
        Make("Cars", null, typeof(CarsHolder)).GetComponent<CarsHolder>()
            .Set("carPrefabs", new[] { Make("CarModel", prefabs.transform, typeof(MeshRenderer)).transform }).Set("speed", 1f).Set("carMaxCount", 36).Set("carsDelta", 2f);
        Make("Train", null, typeof(TrainAnimator)).GetComponent<TrainAnimator>()
            .Set("start", new Vector3(-20, 0, 12)).Set("end", new Vector3(20, 0, 12)).Set("idleTime", 5f);
        var weather = Make("Weather", null, typeof(WeatherController));
        var noRain = Make("NoRain", weather.transform, typeof(NoRainState)).GetComponent<NoRainState>();
        var rain = Make("Rain", weather.transform, typeof(RainState)).GetComponent<RainState>();
        // Both weather states are made before either is wired, since each names the other as
        // _nextState. They form a cycle of NoRain to Rain and back, with cycle times of 30 and 20.
        // The controller starts in NoRain.
        rain.Set("_rain", Make("RainParticles", rain.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>())
            .Set("_nextState", noRain).Set("_lifeTimeCicle", 20f);
        noRain.Set("_nextState", rain).Set("_lifeTimeCicle", 30f);
        weather.GetComponent<WeatherController>().Set("_allState", new WeatherState[] { noRain, rain }).Set("_currentState", noRain);

        // The HUD
        var canvas = Make("Canvas", null, typeof(Canvas), typeof(AsynSaveLoad), typeof(GameTimeCounter));
        canvas.GetComponent<GameTimeCounter>().Set("timeOfRun", Value("TimeOfRun")).Set("allTime", Value("AllTime"));
        var dialogs = Make("Dialog", canvas.transform, typeof(Image), typeof(DialogController));
        var dialogPanel = Make("DialogPanel", dialogs.transform, typeof(DialogInGamePanel)).GetComponent<DialogInGamePanel>();
        // The dialog panel's replica and button templates go under the inactive Prefabs object,
        // while its content and flying-card roots are its own children.
        dialogPanel.Set("contentTransform", Make("Content", dialogPanel.transform).transform)
            .Set("replicaTextPrefab", Make("Replica", prefabs.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>())
            .Set("buttonPrefab", Make("DialogButton", prefabs.transform, typeof(TextMeshProUGUI), typeof(Button)).GetComponent<Button>())
            .Set("speakerImages", Enumerable.Range(0, 2).Select(i => Speaker("Speaker" + i, dialogPanel.transform)).ToList())
            .Set("flyingCardsRoot", Make("FlyingCards", dialogPanel.transform).transform);
        dialogs.GetComponent<DialogController>().Set("dialogInGamePanel", dialogPanel);
        dialogPanel.transform.localPosition = new Vector3(1730, 0, 0); // off screen until a dialog slides it in

        // Both flying templates sit under a Flying object on the canvas, not under Prefabs; Flying
        // deactivates each one itself.
        var flying = Make("Flying", canvas.transform);
        var flyingValue = Flying("FlyingValue", flying.transform);
        var flyingCard = Flying("FlyingCard", flying.transform);
        var values = Make("Values", canvas.transform);
        // Maps each fraction's GameValue to its text's transform. The key stored here is the same
        // asset other code gets by loading that path.
        var valueTargets = new System.Collections.Generic.Dictionary<GameValue, Transform>();
        foreach (var name in Fractions)
        {
            // The warning child is bound to the fraction's value and to its spending under
            // Spendings; for Bus that is Spendings/BusSpending.
            var text = Make(name, values.transform, typeof(TextMeshProUGUI), typeof(GameValueToText));
            text.GetComponent<GameValueToText>().Set("gameValue", Value(name));
            valueTargets[Value(name)] = text.transform;
            var warning = Make(name + "Warning", text.transform, typeof(TextMeshProUGUI), typeof(GameValueToTextBacklight));
            warning.GetComponent<GameValueToTextBacklight>().Set("gameValue", Value(name)).Set("subGameValue", Value("Spendings/" + name + "Spending"));
        }
        foreach (var name in Fractions) // the fraction's name shows while the pointer is over its value
        {
            // A second pass, run once all four texts exist, finds each text by name.
            // Transform.Find matches a direct child, and at this point the fraction texts are the
            // only children of Values, so each name is unique.
            var value = values.transform.Find(name);
            var bubble = Make(name + "Bubble", value, typeof(TextMeshProUGUI));
            bubble.GetComponent<TextMeshProUGUI>().text = name;
            bubble.SetActive(false);
            value.gameObject.AddComponent<ResourceBubble>().Set("_bubble", bubble);
        }
        // In composite formatting {0:0} rounds to a whole number, so a value of 3.7 reads "Week
        // 4".
        Make("Week", values.transform, typeof(TextMeshProUGUI), typeof(GameValueToText)).GetComponent<GameValueToText>()
            .Set("gameValue", Value("Week")).Set("Format", "Week {0:0}");
        Make("DataCubes", values.transform, typeof(TextMeshProUGUI), typeof(GameValueToText)).GetComponent<GameValueToText>().Set("gameValue", Value("DataCubes"));
        // Slider clamps its value between minValue, 0 by default, and maxValue, so a crime of 12
        // shows as a full bar. The binding finds the Crime object again because only its Slider
        // was kept.
        Make("Crime", values.transform, typeof(Slider), typeof(GameValueToSlider)).GetComponent<Slider>().maxValue = 10;
        values.transform.Find("Crime").GetComponent<GameValueToSlider>().Set("gameValue", Value("LevelValues/Statuses/Crime"));
        var happy = Make("Happiness", values.transform, typeof(Toggle), typeof(GameValueToToggle));
        happy.GetComponent<GameValueToToggle>().Set("gameValue", Value("LevelValues/Statuses/Happiness")).Set("toggle", happy.GetComponent<Toggle>());
        var icon = Make("PatternIcon", prefabs.transform, typeof(RectTransform), typeof(IconLogic));
        icon.GetComponent<IconLogic>().Views().Set("_rectTransform", icon.GetComponent<RectTransform>()).Set("_size", 1f).Set("_timeToShow", 0.5f);
        Make("Patterns", values.transform, typeof(GameValueToIcon)).GetComponent<GameValueToIcon>()
            .Set("gameValue", Value("Patterns")).Set("_prefab", icon.GetComponent<IconLogic>()).Set("_sprite", Load<Sprite>("Sprites/Icons/Pattern"));
        // Heart0 with a target of 1 is the value that the first-run results at the end of Build
        // set to 1.
        Make("HeartActive", values.transform, typeof(TextMeshProUGUI), typeof(GameValueToSetActive)).GetComponent<GameValueToSetActive>()
            .Set("gameValue", Value("Hearts/Heart0")).Set("targetValue", 1);
        var fraction = Make("FractionText", values.transform, typeof(TextMeshProUGUI), typeof(FractionText));
        fraction.GetComponent<FractionText>().Set("_text", fraction.GetComponent<TextMeshProUGUI>()).Set("_value", Value("Elite"));
        var red = Make("RedParts", values.transform, typeof(UIRedPartsScore));
        // The red score objects, score values and spending values are all built from Fractions, so
        // index i means one fraction in all three arrays: index 0 is Bus, and index 3 is Elite.
        red.GetComponent<UIRedPartsScore>().Set("days", Make("RedDays", red.transform))
            .Set("scores", Fractions.Select(f => Make("Red" + f, red.transform)).ToArray())
            .Set("scoreValues", Fractions.Select(f => Value(f)).ToArray())
            .Set("spendingValues", Fractions.Select(f => Value("Spendings/" + f + "Spending")).ToArray());
        red.transform.Find("RedDays").gameObject.AddComponent<Image>().gameObject.AddComponent<UIImageLoopFade>(); // the red days blink
        // The Deck button is made before the rest of the dialog panel is set, because the dialog
        // panel, the income visualiser and the event panel are all handed its transform.
        var deck = Make("Deck", canvas.transform, typeof(Button));
        dialogPanel.Set("flyingCardPrefab", flyingCard).Set("deckTransform", deck.transform).Views();
        // gameValues is the fraction-to-text map built above. The flying value and card templates
        // are passed as one-element arrays.
        Make("IncomeVisualizator", canvas.transform, typeof(UIIncomeVisualizator)).GetComponent<UIIncomeVisualizator>()
            .Set("gameValues", valueTargets).Set("deckTransform", deck.transform).Set("grid", grid)
            .Set("flyingObjectsGameValue", new[] { flyingValue }).Set("flyingObjectsCards", new[] { flyingCard })
            .Set("fractionColorDictionary", Load<FractionColorDictionary>("FractionColors"));

        // The hand: three cards drawn from the base pool, two monumental ones shown in the evening
        var bubbleCard = Make("BubbleCard", prefabs.transform, typeof(BubbleCard)).GetComponent<BubbleCard>().Views();
        // Three hand cards, Card0 to Card2, share one bubble card template. The reset button finds
        // them again later as CardUI children of this panel.
        var cards = Make("Cards", canvas.transform, typeof(CardPanelUI));
        cards.GetComponent<CardPanelUI>().Set("DataCubeCounter", Value("DayPhase"));
        for (int i = 0; i < 3; i++) Card("Card" + i, cards.transform, bubbleCard);
        var monumental = Make("MonumentalCards", canvas.transform, typeof(CardPanelUI));
        // A second CardPanelUI, flagged IsMonumental and bound to the same DayPhase value as the
        // hand.
        monumental.GetComponent<CardPanelUI>().Set("DataCubeCounter", Value("DayPhase")).Set("IsMonumental", true);
        var dayPhase = Make("DayPhase", values.transform, typeof(TextMeshProUGUI), typeof(GameValueToText));
        dayPhase.GetComponent<GameValueToText>().Set("gameValue", Value("DayPhase"));

        // Days, weeks and spendings
        var spendings = Spendings("Spendings", Make("SpendingsHolder", canvas.transform).transform);
        var decrease = Make("DecreaseSpendings", canvas.transform, typeof(DecreaseSpendings)).GetComponent<DecreaseSpendings>()
            .Set("spendingsList", Fractions.Select(f => Value(f)).ToArray()).Set("spendingsView", spendings);
        var days = Make("Days", canvas.transform, typeof(UIDayCounter));
        // Ten pips, Day1 to Day10, each an Image.
        days.GetComponent<UIDayCounter>()
            .Set("dayImages", Enumerable.Range(1, 10).Select(i => Make("Day" + i, days.transform, typeof(Image)).GetComponent<Image>()).ToArray())
            .Set("endOfWeekContextKey", ContextKey.Get("EndOfWeek"))
            .Set("dayCounter", Value("Day")).Set("weekCounter", Value("Week")).Set("decreaseSpendings", decrease);
        // Walks the Days object's direct children; at this point the ten pips are its only
        // children, so every pip starts hidden and nothing else does.
        foreach (Transform pip in days.transform) pip.gameObject.SetActive(false);
        var endWeek = Make("EndWeekPanel", canvas.transform, typeof(EndWeekPanel));
        // The panel gets the day counter component itself and the key named EndOfWeek, which the
        // day counter is also given, with an EnableTime of 3.
        endWeek.GetComponent<EndWeekPanel>().Set("weekCounter", Value("Week")).Set("dayCounter", days.GetComponent<UIDayCounter>())
            .Set("endOfWeekKey", ContextKey.Get("EndOfWeek")).Set("EnableTime", 3f).Views();
        var weekOverText = Make("Text", endWeek.transform, typeof(TextMeshProUGUI));
        weekOverText.GetComponent<TextMeshProUGUI>().text = "Week over";
        // The text starts as "Week over". The replacer gets a key with a [0] slot and the Week
        // value as the single entry of gameValues.
        var weekOver = weekOverText.AddComponent<UIGameValueTextReplacer>();
        weekOver.keyString = "Week [0] over";
        weekOver.gameValues.Add(Value("Week"));
        Button(endWeek.transform, "Exit", endWeek.GetComponent<EndWeekPanel>().Exit);

        // Events, quick events and news
        var events = Make("EventPanel", canvas.transform, typeof(Image), typeof(UIEventPanel));
        var eventPanel = events.GetComponent<UIEventPanel>();
        var eventRoot = Make("PanelRoot", events.transform);
        // Everything the event panel shows lives under PanelRoot. Its text, solution, close and
        // spendings templates go under Prefabs, it shares the flying card template and deck
        // transform with the dialog panel, and its final flying cards go straight under the
        // canvas, outside PanelRoot.
        eventPanel.Set("panelRoot", eventRoot.transform)
            .Set("eventImage", Make("EventImage", eventRoot.transform, typeof(Image)).GetComponent<Image>())
            .Set("eventImageSmall", Make("EventImageSmall", eventRoot.transform, typeof(Image)).GetComponent<Image>())
            .Set("eventTitle", Titled("Title", eventRoot.transform)).Set("eventTitleSmall", Titled("TitleSmall", eventRoot.transform))
            .Set("contentTransform", Make("Content", eventRoot.transform).transform)
            .Set("eventTextPreafab", Make("EventText", prefabs.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>())
            .Set("buttonPrefab", Make("Solution", prefabs.transform, typeof(TextMeshProUGUI), typeof(Button)).GetComponent<Button>())
            .Set("closeButtonPrefab", Make("Close", prefabs.transform, typeof(TextMeshProUGUI), typeof(Button)).GetComponent<Button>())
            .Set("eventSpendings", Spendings("EventSpendings", prefabs.transform))
            .Set("flyingCardPrefab", flyingCard).Set("deckTransform", deck.transform)
            .Set("flyingCardsRoot", Make("FlyingCards", eventRoot.transform).transform)
            .Set("finalFlyingCardRoot", Make("FinalFlyingCards", canvas.transform).transform).Views();
        // The same two text events, Blackout and Strike, are also handed to the cheats.
        Make("TextEvents", canvas.transform, typeof(TextGameEventController)).GetComponent<TextGameEventController>()
            .Set("eventPanel", eventPanel).Set("textGameEvents", All<TextGameEvent>("TextGameEvents/Blackout", "TextGameEvents/Strike"));
        var news = Make("FreshNews", canvas.transform, typeof(FreshNewsPanel));
        // The receiver Make runs before the Set arguments are evaluated, so Find already finds
        // News{i}. Each news item then gets its own NewsSpendings view as its child.
        for (int i = 0; i < 3; i++)
            Make("News" + i, news.transform, typeof(NewsItemView)).GetComponent<NewsItemView>()
                .Set("newsSpendings", Spendings("NewsSpendings", news.transform.Find("News" + i))).Views();
        Make("News", canvas.transform, typeof(NewsController)).GetComponent<NewsController>()
            .Set("freshNewsPanel", news.GetComponent<FreshNewsPanel>()).Set("defaultNewsPool", All<NewsItem>("News/Default"));

        // Tasks
        var taskView = Make("TaskView", prefabs.transform, typeof(TaskView)).GetComponent<TaskView>();
        // TaskView's text and image are plain fields, assigned directly rather than through Set.
        taskView.text = Make("Text", taskView.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        taskView.image = Make("Image", taskView.transform, typeof(Image)).GetComponent<Image>();
        var tasks = Make("Tasks", canvas.transform, typeof(TaskManager));
        tasks.GetComponent<TaskManager>().Set("taskVeiwPrefab", taskView).Set("heartBuildingsController", heart);
        // TaskEffector is added to the Tasks object after it is made, and targets the Main task
        // line.
        tasks.AddComponent<TaskEffector>().Set("targetTask", Load<TaskLine>("TaskLines/Main"));

        // Deck, end of game, pause with settings
        var deckCard = Make("DeckCard", prefabs.transform, typeof(DeckCardView)).GetComponent<DeckCardView>().Views();
        var deckPanel = Make("DeckPanel", canvas.transform, typeof(UIDeckPanel));
        deckPanel.GetComponent<UIDeckPanel>().Set("cardPrefab", deckCard).Set("cardPanelUI", cards.GetComponent<CardPanelUI>()).Views();
        // The HUD's Deck button opens this deck panel through ShowDeckButton.
        deck.GetComponent<Button>().onClick.AddListener(deckPanel.GetComponent<UIDeckPanel>().ShowDeckButton);
        var deleteRoot = Make("DeleteConfirmation", deckPanel.transform);
        // Deleting a card takes confirmation. The root shows the card to delete and Yes and No
        // buttons bound to the panel, and starts hidden.
        deckPanel.GetComponent<UIDeckPanel>().Set("deleteConfirmationRoot", deleteRoot.transform)
            .Set("deleteCardView", Make("DeleteCard", deleteRoot.transform, typeof(DeckCardView)).GetComponent<DeckCardView>().Views());
        Button(deleteRoot.transform, "Yes", deckPanel.GetComponent<UIDeckPanel>().DeleteButtonYes);
        Button(deleteRoot.transform, "No", deckPanel.GetComponent<UIDeckPanel>().DeleteButtonNo);
        deleteRoot.SetActive(false);
        var resetCards = Make("ResetCards", canvas.transform, typeof(Button), typeof(ResetCardButton));
        resetCards.GetComponent<ResetCardButton>().Set("dayCounter", Value("Day")).Set("resetCardDayActive", Value("ResetCardDay"))
            .Set("counterText", Make("Counter", resetCards.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        // The CardUI list is looked up when the button is clicked, not fixed here.
        // GetComponentsInChildren with no argument skips inactive objects, so only active hand
        // cards reset.
        resetCards.GetComponent<Button>().onClick.AddListener(() => { foreach (var card in cards.GetComponentsInChildren<CardUI>()) card.ResetCard(); });

        // The bonus choice offered as the data counters rise
        var bonusCard = Make("Bonus", prefabs.transform, typeof(RectTransform), typeof(ChoosableBonusUI)).GetComponent<ChoosableBonusUI>().Views();
        // The template must have a child named coliderImage. Transform.Find returns null
        // otherwise, and SetActive then throws.
        bonusCard.transform.Find("coliderImage").gameObject.SetActive(false); // the hover highlight
        var bonuses = Make("Bonuses", canvas.transform, typeof(Image), typeof(BonusInGameUI));
        Make("Title", bonuses.transform, typeof(TextMeshProUGUI));
        // One template serves as both the plain bonus prefab and the card bonus prefab.
        bonuses.GetComponent<BonusInGameUI>().Set("choosableBonusPrefab", bonusCard).Set("choosableCardBonusPrefab", bonusCard)
            .Set("bonusRootTransform", Make("Choice", bonuses.transform).transform);
        // The cube and house counts each pair with a running total under Bonuses. Cube bonuses
        // draw from two asset sets and house bonuses from one.
        Make("DataCubeCounter", canvas.transform, typeof(UIDataCubeCounter)).GetComponent<UIDataCubeCounter>().Views()
            .Set("dataCubeCount", Value("DataCubes")).Set("dataHouseCount", Value("DataHouses"))
            .Set("allDataCubeCount", Value("Bonuses/CubeBonuses")).Set("allDataHouseCount", Value("Bonuses/HouseBonuses"))
            .Set("bonusInGameUI", bonuses.GetComponent<BonusInGameUI>())
            .Set("cubeBonusAssetSets", All<BonusAssetSet>("BonusSets/CubesA", "BonusSets/CubesB"))
            .Set("houseBonusAssetSets", All<BonusAssetSet>("BonusSets/Buildings"));
        var endGame = Make("EndGamePanel", canvas.transform, typeof(EndGamePanel));
        // The end dialogs and their shown counters list the endings in one order, Bankrupt, Riot,
        // Scandal and Exodus, so index i of one matches index i of the other.
        var endGamePanel = endGame.GetComponent<EndGamePanel>().Set("resourses", Fractions.Select(f => Value(f)).ToArray())
            .Set("endDialogs", All<DialogPart>("Dialogs/End/Bankrupt", "Dialogs/End/Riot", "Dialogs/End/Scandal", "Dialogs/End/Exodus"))
            .Set("endDialogsShowedCounters", All<GameValue>("GameValues/EndDialogs/Bankrupt", "GameValues/EndDialogs/Riot", "GameValues/EndDialogs/Scandal", "GameValues/EndDialogs/Exodus"))
            .Set("dialogHolder", Load<MetaDialogHolder>("Dialogs/MetaDialogHolder")).Views();
        Button(endGame.transform, "Exit", endGamePanel.Exit);
        // Built under the HUD canvas after the EndGamePanel that the comic leads into.
        FinalComicsPanel.Build(canvas.transform);

        var pause = Make("PausePanel", canvas.transform, typeof(Image), typeof(PausePanel));
        var pauseRoot = Make("PanelRoot", pause.transform);
        // The settings menu comes from the main menu scene's builder and is made under the pause
        // panel. The pause panel gets its Panel child, while the Settings button and the camera
        // controller get the menu itself.
        var settingMenu = MainMenuScene.BuildSettingMenu(pause.transform);
        var settings = settingMenu.transform.Find("Panel").gameObject;
        var guide = Make("Guide", pause.transform);
        var confirm = Make("Confirmation", pause.transform);
        var pausePanel = pause.GetComponent<PausePanel>().Set("panelRoot", pauseRoot.transform).Set("shadeImage", pause.GetComponent<Image>())
            .Set("confirmationWindow", confirm.transform).Set("settingsPanel", settings).Set("guidePanel", guide);
        Button(pauseRoot.transform, "Continue", pausePanel.HidePanel);
        Button(pauseRoot.transform, "Settings", settingMenu.OpenMenu);
        // MainMenu only opens the confirmation. Yes leaves through GoToMainMenu and No hides it
        // again, so leaving takes two clicks.
        Button(pauseRoot.transform, "MainMenu", () => confirm.SetActive(true));
        Button(confirm.transform, "Yes", pausePanel.GoToMainMenu);
        Button(confirm.transform, "No", () => confirm.SetActive(false));
        // Save sits straight on the canvas, outside the pause root, so it stays clickable while
        // the pause panel is hidden.
        Button(canvas.transform, "Save", canvas.GetComponent<AsynSaveLoad>().Save);
        // The root, guide and confirmation are hidden after their buttons are made. The PausePanel
        // object itself stays active.
        pauseRoot.SetActive(false);
        guide.SetActive(false);
        confirm.SetActive(false);

        // Wired last because it needs the adjuster and the settings menu made above. Both
        // cameraTransform and TargetTransform are the camera, not the rig.
        rig.GetComponent<CameraController>()
            .Set("_adjuster", adjuster).Set("_setting", settingMenu)
            .Set("normalSpeed", 0.1f).Set("fastSpeed", 0.3f).Set("movementTime", 5f).Set("rotationAmount", 40f)
            .Set("rotationVerctical", new Vector2(-30, 30)).Set("zoomAmount", new Vector3(0, -1, 1))
            .Set("zoomMax", new Vector3(0, 40, -5)).Set("zoomMin", new Vector3(0, 5, -30))
            .Set("cameraTransform", camera.transform).Set("cameraSquareBorders", 10f).Set("grid", grid).Set("TargetTransform", camera.transform);

        // Cheats: keys 1-7 add to the values below (Shift takes away), V/B/N/M put cards first in the deck, G/H/J/K/L
        // complete the current task of a task line, Y starts the next text event; a menu of building cards and the FPS
        var cheats = Make("Cheats", canvas.transform, typeof(LevelCheats), typeof(CheatMenuBuilding), typeof(FPSCouter));
        cheats.GetComponent<LevelCheats>()
            .Set("gameValues", Fractions.Concat(new[] { "DataCubes", "LevelValues/Statuses/Crime", "LevelValues/Statuses/Happiness" }).Select(Value).ToArray())
            .Set("taskLines", All<TaskLine>("TaskLines/Main", "TaskLines/Build", "TaskLines/Final", "Quests/QuestsBusiness", "Quests/QuestsWorker"))
            .Set("VCards", All<Card>("Cards/House")).Set("BCards", All<Card>("Cards/Factory")).Set("NCards", All<Card>("Cards/Office"))
            .Set("MCards", All<Card>("Cards/MeetMayor", "Cards/MeetUnion")).Set("events", All<TextGameEvent>("TextGameEvents/Blackout", "TextGameEvents/Strike"));
        // The cheat card is a kept asset filled once. The menu offers the House, Factory and
        // Office cards.
        cheats.GetComponent<CheatMenuBuilding>().Set("_cardPrefab", CheatCard()).Set("_cardHolder", Make("CheatCards", cheats.transform).transform)
            .Set("Cards", All<Card>("Cards/House", "Cards/Factory", "Cards/Office").ToList());
        cheats.GetComponent<FPSCouter>().Set("_fpsCounterText", Make("FPS", cheats.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());

        // The run itself
        var startAnimation = Make("StartGame", canvas.transform, typeof(Animator));
        // The start animation's fill starts empty at fillAmount 0, and its Animator starts
        // disabled; the game starter is handed that Animator.
        Make("fill", Make("Fill_BG", startAnimation.transform).transform, typeof(Image)).GetComponent<Image>().fillAmount = 0;
        startAnimation.GetComponent<Animator>().enabled = false;
        // PriorytyCards and Cards overlap in House and Festival. events mixes HardEvents and
        // GameEvents in one IGameEvent list. onFirstRunStarted is, in order: the Welcome and
        // Harbor news, one ActivateQuestLine for each of five lines, then Heart0 set to 1, which
        // is eight results.
        Make("GameStarter", null, typeof(GameStarter)).GetComponent<GameStarter>()
            .Set("GameStart", ContextKey.Get("GameStart"))
            .Set("MainBuilding", Load<ConstructionPlan>("Plans/Main"))
            .Set("RunIndex", Value("RunIndex"))
            .Set("startGameAnimator", startAnimation.GetComponent<Animator>())
            .Set("heartBuildingsController", heart)
            .Set("PriorytyCards", All<Card>("Cards/House", "Cards/Grant", "Cards/MeetMayor", "Cards/Festival"))
            .Set("Cards", All<Card>("Cards/House", "Cards/Factory", "Cards/Office", "Cards/Tax", "Cards/MeetUnion", "Cards/Protest", "Cards/Festival"))
            .Set("buildingPatterns", All<BuildingPattern>("Patterns/HouseRow"))
            .Set("buildingPatternsSets", All<BuildingPatternsSet>("PatternSets/Basic", "PatternSets/Extra"))
            .Set("events", new IGameEvent[] { Load<HardEvent>("HardEvents/EndOfTurn"), Load<HardEvent>("HardEvents/EndOfWeek"),
                Load<GameEvent>("GameEvents/StartValues"), Load<GameEvent>("GameEvents/CrimeWave") }.ToList())
            .Set("onFirstRunStarted", new EventResult[] {
                new AddQuestNews { newsItem = Load<NewsItem>("News/Welcome") }, new AddQuestNews { newsItem = Load<NewsItem>("News/Harbor") } }
                .Concat(All<TaskLine>("TaskLines/Main", "Quests/QuestsBusiness", "Quests/QuestsElite", "Quests/QuestsGovernment", "Quests/QuestsWorker")
                    .Select(line => new ActivateQuestLine().Set("questLine", line)))
                .Append(new SetValue().Set("gameValue", Value("Hearts/Heart0")).Set("Value", 1f)).ToList());
    }

    /// <summary>A lamp turned four ways: the side that faces the building's rotation counts its lights.</summary>
    static void Lights(GameObject model)
    {
        // Four sides, Side0 to Side3, are turned 0, 90, 180 and 270 degrees about the vertical
        // axis. The counter's onZero starts as an empty event.
        model.AddComponent<RotationBuildingAnimationSequences>();
        var counter = Make("Counter", model.transform, typeof(TextMeshPro), typeof(AnimationCounter)).GetComponent<AnimationCounter>();
        counter.Set("text", counter.GetComponent<TextMeshPro>()).Set("onZero", new UnityEngine.Events.UnityEvent());
        for (int i = 0; i < 4; i++)
        {
            // Each side gets its own event under the key Next, and all four are wired to Add on
            // the one counter.
            var next = new UnityEngine.Events.UnityEvent();
            next.AddPersistentListener(counter, "Add");
            var side = Make("Side" + i, model.transform, typeof(BuildingAnimationSequences));
            side.transform.localRotation = Quaternion.Euler(0, 90 * i, 0);
            side.GetComponent<BuildingAnimationSequences>().Set("sequences", new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UnityEngine.Events.UnityEvent>> { ["Next"] = new() { next } });
        }
    }

    /// <summary>The card a person shows above its head (a kept asset like the models), made once.</summary>
    static PassiveCardUI PassiveCard()
    {
        var card = Resources.Load<GameObject>("Prefabs/PassiveCard");
        // A child means the asset was filled before, so the existing PassiveCardUI is returned.
        // The Mayor and UnionLeader both call this in one Build: the first call fills the asset
        // and the second only returns it.
        if (card.transform.childCount > 0) return card.GetComponent<PassiveCardUI>();
        // The passive card's bubble gets no bubble card template.
        var bubble = CardBubble(card.transform, null);
        return card.AddComponent<PassiveCardUI>().Set("bubble", bubble).Set("defaultCardBack", Load<Sprite>("Sprites/Cards/Back")).Views();
    }

    /// <summary>The cheat menu's card, a kept asset (as a prefab, no CardUI of the scene), made once.</summary>
    static CardUIForCheat CheatCard()
    {
        var card = Resources.Load<GameObject>("Prefabs/CheatCard");
        if (card.transform.childCount > 0) return card.GetComponent<CardUIForCheat>();
        // The cheat bubble card is a kept prefab of its own. A BubbleCard is added to it only when
        // the cheat card is filled, which happens only while the cheat card has no child.
        var bubble = CardBubble(card.transform, Resources.Load<GameObject>("Prefabs/CheatBubbleCard").AddComponent<BubbleCard>().Views());
        // The Button is added first so that CardUIForCheat's button field can be set to it.
        card.AddComponent<Button>();
        return card.AddComponent<CardUIForCheat>().Set("bubble", bubble).Set("button", card.GetComponent<Button>()).Set("defaultCardBack", Load<Sprite>("Sprites/Cards/Back")).Views();
    }

    /// <summary>
    /// Builds a one-element array of BonusGenerator's non-public nested BuildingTypeTransformPair,
    /// returned as object so it can go to Set. GetNestedType returns null if the name or visibility
    /// doesn't match. GetField with no flags finds only public instance fields, so type and prefab
    /// must be public.
    /// </summary>
    static object Gray(string type, string model)
    {
        var pairType = typeof(BonusGenerator).GetNestedType("BuildingTypeTransformPair", System.Reflection.BindingFlags.NonPublic);
        var pair = System.Activator.CreateInstance(pairType);
        pairType.GetField("type").SetValue(pair, Load<BuildingType>("BuildingTypes/" + type));
        pairType.GetField("prefab").SetValue(pair, Load<Transform>("Prefabs/Buildings/" + model));
        // Array.CreateInstance makes an array typed to the pair, not an object array, so its type
        // matches the generator's field.
        var pairs = System.Array.CreateInstance(pairType, 1);
        pairs.SetValue(pair, 0);
        return pairs;
    }

    static void Card(string name, Transform parent, BubbleCard bubbleCard)
    {
        // One hand card: a button, its CardUI, a bubble using the shared bubble card template, and
        // a Rect child as cardRect.
        var card = Make(name, parent, typeof(Button), typeof(CardUI));
        var bubble = CardBubble(card.transform, bubbleCard);
        card.GetComponent<CardUI>().Set("bubble", bubble).Set("button", card.GetComponent<Button>())
            .Set("cardRect", Make("Rect", card.transform, typeof(RectTransform)).GetComponent<RectTransform>())
            .Set("defaultCardBack", Load<Sprite>("Sprites/Cards/Back")).Views();
    }

    /// <summary>A card's text bubble, in the fraction's colours.</summary>
    static Bubble CardBubble(Transform card, BubbleCard bubbleCard)
    {
        // bubbleCard may be null, as it is for the passive card; it is passed through as given.
        var bubble = Make("Bubble", card, typeof(TextMeshProUGUI), typeof(Bubble)).GetComponent<Bubble>();
        return bubble.Set("bubbleText", bubble.GetComponent<TextMeshProUGUI>())
            .Set("bubbleCardPrefab", bubbleCard).Set("fractionColorDictionary", Load<FractionColorDictionary>("FractionColors"));
    }

    static FlyingObject Flying(string name, Transform parent)
    {
        var flying = Make(name, parent, typeof(FlyingObject)).GetComponent<FlyingObject>();
        flying.image = Make("Image", flying.transform, typeof(Image)).GetComponent<Image>();
        flying.backImage = Make("Back", flying.transform, typeof(Image)).GetComponent<Image>();
        flying.text = Make("Text", flying.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        // Flying templates start inactive.
        flying.gameObject.SetActive(false);
        return flying;
    }

    static SpendingsView Spendings(string name, Transform parent)
    {
        var view = Make(name, parent, typeof(SpendingsView));
        // One Image per fraction, named after it, holding a Text. Texts and values follow
        // Fractions order, so the first text, under the Bus image, pairs with the Bus value. Each
        // call makes a new view.
        return view.GetComponent<SpendingsView>()
            .Set("spendingsTexts", Fractions.Select(f => Make("Text", Make(f, view.transform, typeof(Image)).transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()).ToArray())
            .Set("spendingsValues", Fractions.Select(f => Value(f)).ToArray());
    }

    static Image Speaker(string name, Transform parent)
    {
        // A speaker slot with a Name text and an Image; only the image is returned.
        var speaker = Make(name, parent);
        Make("Name", speaker.transform, typeof(TextMeshProUGUI));
        var image = Make("Image", speaker.transform, typeof(Image)).GetComponent<Image>();
        image.sprite = Load<Sprite>("Sprites/Speakers/Blank");
        return image;
    }

    /// <summary>
    /// Returns the text under a new holder with the given name, so the text is a grandchild of
    /// parent.
    /// </summary>
    static TextMeshProUGUI Titled(string name, Transform parent) =>
        Make("Text", Make(name, parent).transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();

    static void Button(Transform parent, string name, UnityEngine.Events.UnityAction action)
    {
        // The button's label is its own object name. AddListener adds a runtime listener, which is
        // not serialized with the scene.
        var button = Make(name, parent, typeof(Button), typeof(TextMeshProUGUI));
        button.GetComponent<TextMeshProUGUI>().text = name;
        button.GetComponent<Button>().onClick.AddListener(action);
    }
}
