/*
 * Collects every registered save loader into one JSON object keyed by loader name, whose values
 * are each loader's own JSON text, and feeds such an object back to the loaders on load. The
 * loader list is built once, when the class is first used, from the mediators yielded by
 * GetSavebleObjects.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;


public class GameSerializer
{
    private static string emptyDictionary = "{}";
    private static string emptyList = "[]";

    /// <summary>
    /// Async because it now need call saving in main Unity Thread
    /// </summary>
    public static Func<string> AsyncSerialize()
    {
        // The snapshot is taken here, on the calling thread; each container copies its items into
        // an array, so the returned function only formats JSON and can run later or elsewhere.
        var data = saveLoaders.Select(sl => sl.SaveData()).ToArray();

        return () => SerializeContainers(data);
    }

    public static string SerializeContainers(IEnumerable<SavedDataContainer> savedDataContainers) => JsonConvert.SerializeObject(savedDataContainers.ToDictionary(s => s.Name, s => s.GetSerializeData()), Formatting.Indented);

    public static string Serialize() => JsonConvert.SerializeObject(saveLoaders.ToDictionary(s => s.Name, s => s.Serialize()), Formatting.Indented);

    public static void Deserialize(string textFromFile)
    {
        if (string.IsNullOrEmpty(textFromFile))
        {
            textFromFile = emptyDictionary;
        }

        // Keyed by loader name, so two loaders sharing a name make ToDictionary throw.
        var loadersByName = saveLoaders.ToDictionary(s => s.Name);
        Debug.Log(textFromFile);
        var parsed = JsonConvert.DeserializeObject<Dictionary<string, string>>(textFromFile);
        foreach(var kv in loadersByName)
        {
            // A loader whose name is absent from the file is still called, with an empty JSON
            // array, rather than being skipped.
            if(!parsed.TryGetValue(kv.Key, out var value))
            {
                value = emptyList;
            }

            kv.Value.Deserialize(value);
        }
    }

    static List<SaveLoader> saveLoaders = GetSavebleObjects().SelectMany(s => s.GetSaveLoaders()).ToList();

    static IEnumerable<ISaveLoaded> GetSavebleObjects()
    {
        yield return GameValueSaveSystem.GetSaveLoadedMediator();
        yield return MetaProgressionBonusAsset.GetSaveLoadedMediator();
        yield return ProgressManager.GetSaveLoadedMediator();
        yield return TaskManager.GetSaveLoadedMediator();
        yield return BuildingProgresSaver.GetSaveLoadedMediator();
        yield return DeckSaver.GetSaveLoadedMediator();
        yield return TextGameEventController.GetSaveLoadedMediator();
        yield return LastRunEventsView.GetSaveLoadedMediator();
    }

    public static IEnumerable<Type> GetLoadedTypes => saveLoaders.Select(sl => sl.GetDataType()).Distinct();
}
