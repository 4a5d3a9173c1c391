/*
 * Keeps a deck of text events and a graveyard of played ones, draws an event at random with
 * weights computed from status GameValues, and shows it through the event panel. The deck and
 * graveyard are mirrored in static copies, so the save loaders can read and write them even when
 * no controller exists; OnDestroy hands the live lists to those copies. TextGameEventSolution
 * picks a resolve variant with the same weighted draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.Serialization;

#pragma warning disable CS8618, CS8603

public class TextGameEventController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; if there are several controllers, the last Awake
    /// wins.
    /// </summary>
    public static TextGameEventController Instance;

    [SerializeField] private List<TextGameEvent> textGameEvents = new List<TextGameEvent>();
    private List<TextGameEvent> graveyard = new List<TextGameEvent>();
    private List<GameValue> statuses = new List<GameValue>();

    [SerializeField]
    private UIEventPanel eventPanel;
    private static List<TextGameEvent> textGameEventsCopy;
    private static List<TextGameEvent> graveyardCopy;

    private class SaveLoadedMediator : ISaveLoaded
    {
        private static string name = typeof(TextGameEventController).Name;

        public IEnumerable<SaveLoader> GetSaveLoaders()
        {
            // Each loader's name joins the controller's type name with the loader class name, so
            // the deck and graveyard loaders get different names.
            yield return new SaveLoader<TextGameEvent>(name + nameof(SaveLoaderDeck), new SaveLoaderDeck { });
            yield return new SaveLoader<TextGameEvent>(name + nameof(SaveLoaderRelise), new SaveLoaderRelise { });
        }

        public void OnLoaded()
        { }
    }

    private class SaveLoaderDeck : ISimpleCollection<TextGameEvent>
    {
        public IEnumerable<TextGameEvent> Get()
        {
            // Falls back to the static copy when no controller instance exists.
            return Instance?.textGameEvents ?? textGameEventsCopy;
        }

        public void Set(IEnumerable<TextGameEvent> collection)
        {
            // The copy is stored even without an instance so that Get can return it; a live
            // instance also switches to this same list object.
            textGameEventsCopy = collection.ToList();
            if (Instance == null) { return; }
            Instance.textGameEvents = textGameEventsCopy;
        }
    }
    private class SaveLoaderRelise : ISimpleCollection<TextGameEvent>
    {
        public IEnumerable<TextGameEvent> Get()
        {
            return Instance?.graveyard ?? graveyardCopy;
        }

        public void Set(IEnumerable<TextGameEvent> collection)
        {
            graveyardCopy = collection.ToList();
            if (Instance == null) { return; }
            Instance.graveyard = graveyardCopy;
        }
    }

    void Awake()
    {
        Instance = this;
        // Statuses are all GameValue assets in this Resources folder, and their asset names act as
        // the variables in chance strings.
        statuses = Resources.LoadAll<GameValue>("GameValues/LevelValues/Statuses").ToList();
    }

	public void AddTextGameEvent(TextGameEvent gameEvent)
    {
        textGameEvents.Add(gameEvent);
    }

    public void PlayRandomEvent()
    {
        var evt = GetRandomTextEvent();
        // The drawn event leaves the deck before the checks, so an event without a sprite ends up
        // in neither the deck nor the graveyard.
        textGameEvents.Remove(evt);
        if (evt == null || evt.EventSprite == null) { return; }
        graveyard.Add(evt);
        eventPanel.ShowLateTextGameEvent(evt);
    }

    public void PlayQuickEvent(QuickTextGameEvent quickEvent)
    {
        eventPanel.ShowQuickGameEvent(quickEvent);
    }

    public void PlayTextEvent(TextGameEvent textEvent)
    {
        eventPanel.ShowLateTextGameEvent(textEvent);
    }

    private TextGameEvent GetRandomTextEvent(bool isSecondTry = false)
    {
        List<float> chances = new List<float>();
        float totalChanceSum = 0;
		System.Data.DataTable dt = new System.Data.DataTable ();
        foreach (var evt in textGameEvents)
        {
            string chance = evt.ChanceString;
            // Each status name is replaced by its current value in invariant format, so "Money*2"
            // with Money at 3.5 becomes "3.5*2", which DataTable.Compute then evaluates.
            statuses.ForEach(s => chance = chance.Replace(s.name, s.Get().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            chance = chance.Replace("\r", "");
	        var chanceFloat = float.Parse (dt.Compute (chance, "").ToString ());
            // Negative weights become 0, so those events cannot be drawn.
            chanceFloat = Mathf.Max(0, chanceFloat);
            chances.Add(chanceFloat);
            totalChanceSum += chanceFloat;
        }
        // When no event has any weight, the graveyard is moved back into the deck and the draw is
        // tried once more; if that also fails, the result is null.
        if (totalChanceSum <= 0)
        {
            if (isSecondTry) return null;
            graveyard.ForEach(e => textGameEvents.Add(e));
            graveyard.Clear();
            return GetRandomTextEvent(true);
        }
        // Roulette choice: weights 2, 0 and 3 give a total of 5, and a roll of 4 goes to 2, then
        // 2, then -1, which picks the third event.
        float randomPoint = UnityEngine.Random.Range(0, totalChanceSum);
        for (int i = 0; i < chances.Count; i++)
        {
            randomPoint -= chances[i];
            if (randomPoint <= 0)
            {
                return textGameEvents[i];
            }
        }
        // Covers the case where float rounding leaves the roll above zero after the last weight.
        return textGameEvents[0];
    }

    void OnDestroy()
    {
        // Handing the live lists to the static copies lets the save loaders still read them after
        // this controller is gone.
        textGameEventsCopy = textGameEvents;
        graveyardCopy = graveyard;
        Instance = null;
    }

    public static ISaveLoaded GetSaveLoadedMediator()
    {
        return new SaveLoadedMediator();
    }
}

[Serializable]
public class TextGameEventSolution
{
    public string SolutionTextKey;
    /// <summary>
    /// Unity skips this field because of NonSerialized, and Odin serializes it instead.
    /// </summary>
    [NonSerialized]
    [OdinSerialize]
    public List<EventSolutionResolveVariant> EventSolutionResolveVariants = new List<EventSolutionResolveVariant>();

    public EventSolutionResolveVariant GetResolveVariant()
    {
        // Statuses are loaded from Resources on every call here instead of being cached.
        var statuses = Resources.LoadAll<GameValue>("GameValues/LevelValues/Statuses").ToList();
        List<float> chances = new List<float>();
        float totalChanceSum = 0;
		System.Data.DataTable dt = new System.Data.DataTable ();
        foreach (var evt in EventSolutionResolveVariants)
        {
            string chance = evt.ChanceString;
            statuses.ForEach(s => chance = chance.Replace(s.name, s.Get().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            chance = chance.Replace("\r", "");
            // Unlike the event draw, these weights are not clamped at zero.
            var chanceFloat = float.Parse(dt.Compute(chance, "").ToString());
            chances.Add(chanceFloat);
            totalChanceSum += chanceFloat;
        }
        float randomPoint = UnityEngine.Random.Range(0, totalChanceSum);
        // Starts at 0, so the first variant is returned when no weight brings the roll to zero or
        // below.
        int resultIndex = 0;
        for (int i = 0; i < chances.Count; i++)
        {
            randomPoint -= chances[i];
            if (randomPoint <= 0)
            {
                resultIndex = i;
                break;
            }
        }
        return EventSolutionResolveVariants[resultIndex];
    }
}

[Serializable]
public class EventSolutionResolveVariant
{
    public string ResolveTextKey;
    public string ChanceString;
    [NonSerialized]
    [OdinSerialize]
    public SimpleEvent OnVariantSelected = new SimpleEvent();
}
