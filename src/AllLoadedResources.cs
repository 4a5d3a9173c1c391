/*
 * Holds a serialized list of preloaded assets in one shared instance. The holder component sets
 * that instance on Awake from an inspector reference, while Init loads the asset named
 * "AllLoadedResources" from Resources instead. LoadAll filters the list by type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AllLoadedHolder : MonoBehaviour
{
    public AllLoadedResources Loaded;
    private void Awake() => AllLoadedResources.Instance = Loaded;
}

public class AllLoadedResources : ScriptableObject
{
    public static AllLoadedResources Instance;

    [SerializeField] List<Object> PreloadedResources = new List<Object>();

    internal static IEnumerable<T> LoadAll<T>() where T : ScriptableObject
    {
        // Throws a NullReferenceException while Instance is unset, so Awake or Init must run
        // first.
        return Instance.PreloadedResources.OfType<T>();
    }

    public void Refill()
    {
        PreloadedResources.Clear();
        foreach(var type in GameSerializer.GetLoadedTypes)
        {
            // The empty path searches every Resources folder for assets of each type.
            PreloadedResources.AddRange(Resources.LoadAll("", type));
        }
    }
    internal static void Init()
    {
        Instance = Resources.Load<AllLoadedResources>("AllLoadedResources");
    }
}
