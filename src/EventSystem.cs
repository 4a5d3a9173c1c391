/*
 * Groups active game events by context key, each with a float, and fires them when a matching
 * trigger is thrown. Set overwrites the float, defaulting to 100, and Add accumulates from 0.
 * ThrowTrigger looks only at the thrown key's bucket and invokes each event whose context passes
 * Check. SaveLoadedMediator exposes the events to saving, split by type.
 */
using System.Collections.Generic;
using System.Linq;

public class EventSystem
{
    private static Dictionary<ContextKey, Dictionary<IGameEvent, float>> activeEventCollections 
               = new Dictionary<ContextKey, Dictionary<IGameEvent, float>>();

    public static void ThrowTrigger(ContextKey contextKey)
    {
        // Keys are copied to an array first, so an event that registers or clears events while it
        // runs does not break the loop. An unknown key gets an empty bucket.
        foreach (var gameEvent in 
        activeEventCollections.GetOrCreate(contextKey).Keys.ToArray())
        {
            if (gameEvent.GetContext().Check(contextKey))
                gameEvent.Invoke();
        }
    }

    internal static void Clear()
    {
        activeEventCollections.Clear();
    }

    internal static void Set(IGameEvent gameEvent, float value = 100)
    {
        activeEventCollections.GetOrCreate(gameEvent.GetContext().GetKey())[gameEvent] = value;
    }

    public static void Add(IGameEvent gameEvent, float value)
    {
        var events = activeEventCollections.GetOrCreate(gameEvent.GetContext().GetKey());
        events[gameEvent] = events.GetValueOrDefault(gameEvent) + value;
    }

    public static ISaveLoaded GetSaveLoadedMediator()
    {
        return new SaveLoadedMediator();
    }

    class SaveLoadedMediator : ISaveLoaded, ISimpleCollection<GameEvent>, ISimpleCollection<HardEvent>
    {
        static string name = "EventSystem";

        static IEnumerable<KeyValuePair<IGameEvent, float>> GetEvents() =>
            activeEventCollections.Values.SelectMany(ec => ec);

        public IEnumerable<SaveLoader> GetSaveLoaders()
        {
            yield return new SaveLoader<GameEvent>(name + nameof(GameEvent), this);
            yield return new SaveLoader<HardEvent>(name + nameof(HardEvent), this);
        }

        public void OnLoaded()
        {
        }

        IEnumerable<GameEvent> ISimpleCollection<GameEvent>.Get() => 
            GetEvents().Select(e => e.Key).OfType<GameEvent>();

        IEnumerable<HardEvent> ISimpleCollection<HardEvent>.Get() => 
            GetEvents().Select(e => e.Key).OfType<HardEvent>();

        /// <summary>
        /// This overload clears everything and the HardEvent one does not, so GameEvents must load
        /// before HardEvents. Every restored event gets the value 100.
        /// </summary>
        public void Set(IEnumerable<GameEvent> collection)
        {
            EventSystem.Clear();
            foreach (var gameEvent in collection)
                EventSystem.Set(gameEvent);
        }

        public void Set(IEnumerable<HardEvent> collection)
        {
            foreach (var gameEvent in collection)
                EventSystem.Set(gameEvent);
        }
    }
}
