/*
 * Saves and restores the float held by each GameValue asset, by name, through one mediator that
 * the serializer wraps in a SaveLoaderValue. Init must run before saving or loading, since the
 * mediator reads the list it fills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameValueSaveSystem
{
    static List<GameValue> allGameValue;

    public static ISaveLoaded GetSaveLoadedMediator()
    {
        return new SaveLoadedMediator();
    }

    public static void Init()
    {
        allGameValue = AllLoadedResources.LoadAll<GameValue>().Where(gv => IsValidType(gv)).ToList();
    }

    static bool IsValidType(GameValue gameValue)
    {
        // Exact runtime type match, so a subclass of GameValue other than PositiveGameValue is
        // left out.
        return AllValidTypes().Contains(gameValue.GetType());
    }

    static IEnumerable<System.Type> AllValidTypes()
    {
        yield return typeof(GameValue);
        yield return typeof(PositiveGameValue);
    }

    class SaveLoadedMediator : ISaveLoaded, ISimpleCollection<KeyValuePair<GameValue, float>>
    {

        static string name = "GameValueSaveSystem";
        public IEnumerable<SaveLoader> GetSaveLoaders()
        {
            yield return new SaveLoaderValue<GameValue, float>(name + "GameValue", this);
        }

        public void OnLoaded()
        {

        }

        public void Set(IEnumerable<KeyValuePair<GameValue, float>> collection)
        {
            // Values missing from the loaded collection are zeroed first, then the listed ones are
            // set; with A, B and C loaded and only A:5 in the file, B and C become 0 and A becomes
            // 5.
            foreach(var valueWhichNotInList in allGameValue.Except(collection.Select(kv => kv.Key)))
            {
                valueWhichNotInList.Set(0);
            }
            foreach(var value in collection)
            {
                value.Key.Set(value.Value);
            }
        }

        public IEnumerable<KeyValuePair<GameValue, float>> Get()
        {
            Debug.Log(allGameValue.Select(gv => gv.name + " " + gv.Get().ToString() + "\r\n").Aggregate("", (a, b) => a + b));
            return allGameValue.Select(v => new KeyValuePair<GameValue, float>(v, v.Get()));
        }
    }
}
