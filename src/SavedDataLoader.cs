/*
 * Loaders that map in-game objects to and from JSON by asset name. Each loader indexes all loaded
 * assets of its data type by name when built, writes names or name-value pairs taken from its
 * ISimpleCollection, and on load turns names back into assets, dropping names with no matching
 * asset, before passing the result to the collection's Set. Variants differ in what they store:
 * plain names, name-value pairs, a shared name table with indexes, or names grouped by runtime
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public abstract class SaveLoader
{
    /// <summary>
    /// Name is the key under which GameSerializer stores this loader's JSON, so it must be unique
    /// across loaders.
    /// </summary>
    public string Name { get; protected set; }
    public abstract string Serialize();
    public abstract SavedDataContainer SaveData();
    public abstract void Deserialize(string value);
    public abstract Type GetDataType();
}

public class SaveLoader<TData> : SaveLoader where TData : ScriptableObject
{
    ISimpleCollection<TData> list;
    Dictionary<string, TData> nameToData;

    public SaveLoader(string name, ISimpleCollection<TData> obj)
    {
        Name = name;
        this.list = obj;
        // In the editor the assets come from Resources; in a build they come from
        // AllLoadedResources. Asset names must be unique here, or ToDictionary throws.
        var allData = (Application.isEditor) ? Resources.LoadAll<TData>("") : AllLoadedResources.LoadAll<TData>();
        this.nameToData = allData.ToDictionary(o => o.name);
    }

    public override string Serialize()
    {
        return JsonConvert.SerializeObject(list.Get().Select(o => o.name));
    }

    public override void Deserialize(string value)
    {
        // The name-to-asset lookup is deferred and runs while Set enumerates the sequence.
        var allData = JsonConvert.DeserializeObject<IEnumerable<string>>(value)
            .Select(n =>
             {
                 nameToData.TryGetValue(n, out var data);
                 return data;
             })
            .Where(r => r != null);

        list.Set(allData);
    }

    public override SavedDataContainer SaveData()
    {
        return new SavedDataContainer<string>(Name, list.Get().Select(o => o.name));
    }

    public override Type GetDataType()
    {
        return typeof(TData);
    }
}

public class SaveLoaderValue<TData, TValue> : SaveLoader where TData : ScriptableObject
{
    ISimpleCollection<KeyValuePair<TData, TValue>> list;
    Dictionary<string, TData> nameToData;

    public SaveLoaderValue(string name, ISimpleCollection<KeyValuePair<TData, TValue>> obj)
    {
        Name = name;
        this.list = obj;
        var allData = (Application.isEditor) ? Resources.LoadAll<TData>("") : AllLoadedResources.LoadAll<TData>();
        this.nameToData = allData.ToDictionary(o => o.name);
    }

    public override string Serialize()
    {
        return JsonConvert.SerializeObject(list.Get().Select(o => DataToString(o)));
    }

    public override SavedDataContainer SaveData()
    {
        return new SavedDataContainer<KeyValuePair<string, TValue>>(Name, list.Get().Select(o => DataToString(o)));
    }

    KeyValuePair<string, TValue> DataToString(KeyValuePair<TData, TValue> data)
    {
        return new KeyValuePair<string, TValue>(data.Key.name, data.Value);
    }

    KeyValuePair<TData, TValue> StringToData(KeyValuePair<string, TValue> data)
    {
        if (nameToData.TryGetValue(data.Key, out var value))
        {
            return new KeyValuePair<TData, TValue>(value, data.Value);
        }
        else
        {
            // An unknown name yields the default pair, whose null Key lets Deserialize filter it
            // out.
            return default;
        }
    }

    public override void Deserialize(string value)
    {
        var allData = JsonConvert.DeserializeObject<IEnumerable<KeyValuePair<string, TValue>>>(value)
            .Select(o => StringToData(o))
            .Where(d => d.Key != null);

        list.Set(allData);
    }

    public override Type GetDataType()
    {
        return typeof(TData);
    }
}

public class SaveLoaderIndexValue<TData, TValue> : SaveLoader
    where TData : ScriptableObject
{
    /// <summary>
    /// Serialized form of the indexed loader: each distinct asset name appears once in Names, and
    /// each entry refers to it by position.
    /// </summary>
    struct Conteiner
    {
        public string[] Names;
        public IEnumerable<KeyValuePair<int, TValue>> indexList;
    }

    ISimpleCollection<KeyValuePair<TData, TValue>> list;
    Dictionary<string, TData> nameToData;

    public SaveLoaderIndexValue(string name, ISimpleCollection<KeyValuePair<TData, TValue>> obj)
    {
        Name = name;
        this.list = obj;
        var allData = (Application.isEditor) ? Resources.LoadAll<TData>("") : AllLoadedResources.LoadAll<TData>();
        this.nameToData = allData.ToDictionary(o => o.name);
    }

    public override string Serialize()
    {
        var data = list.Get().Select(o => DataToString(o));

        return JsonConvert.SerializeObject(CreateContainer(data));
    }

    KeyValuePair<string, TValue> DataToString(KeyValuePair<TData, TValue> data)
    {
        return new KeyValuePair<string, TValue>(data.Key.name, data.Value);
    }

    Conteiner CreateContainer(IEnumerable<KeyValuePair<string, TValue>> data)
    {
        // Names are deduplicated and sorted, so a name's index depends only on the set of names
        // saved; entries B:1, A:2, B:3 give Names [A, B] and indexList (1,1), (0,2), (1,3).
        var names = data.Select(kv => kv.Key)
            .Distinct()
            .OrderBy(s => s)
            .ToArray();

        var nameToIndex = names.Select((s, i) => new { s, i }).ToDictionary(pair => pair.s, pair => pair.i);

        // Lazy; evaluated when the container is serialized.
        var indexList = data.Select(sv => new KeyValuePair<int, TValue>(nameToIndex[sv.Key], sv.Value));

        return new Conteiner
        {
            Names = names,
            indexList = indexList
        };
    }

    KeyValuePair<TData, TValue> IndexToData(string[] names, KeyValuePair<int, TValue> data)
    {
        // An index outside Names throws here; a name with no asset gives the default pair, which
        // the null-Key filter removes.
        var name = names[data.Key];
        if (nameToData.TryGetValue(name, out var value))
        {
            return new KeyValuePair<TData, TValue>(value, data.Value);
        }
        else
        {
            return default;
        }
    }

    public override void Deserialize(string value)
    {
        var conteiner = JsonConvert.DeserializeObject<Conteiner>(value);
        var indexToName = conteiner.Names;

        var allData = conteiner.indexList
            .Select(o => IndexToData(indexToName, o))
            .Where(d => d.Key != null);

        list.Set(allData);
    }

    public override SavedDataContainer SaveData()
    {
        // Unlike Serialize, this snapshot stores plain name-value pairs, not the indexed
        // container.
        return new SavedDataContainer<KeyValuePair<string, TValue>>(Name, list.Get().Select(o => DataToString(o)));
    }

    public override Type GetDataType()
    {
        return typeof(TData);
    }
}

public abstract class SaveLoaderChildType : SaveLoader
{

}

public class SaveLoaderChildType<TData> : SaveLoader where TData : ScriptableObject
{
    ISimpleCollection<TData> list;
    /// <summary>
    /// Assets are grouped first by runtime type and then by name, so subclasses of TData can reuse
    /// a name without clashing.
    /// </summary>
    Dictionary<System.Type, Dictionary<string, TData>> typeToNameToData;

    static Dictionary<System.Type, System.Func<UnityEngine.Object[]>> LoadByType;

    static System.Func<UnityEngine.Object[]> GetOrCreateLoadByType(System.Type type)
    {
        // Caches one loader function per type so each is built once.
        if (!LoadByType.TryGetValue(type, out var lb))
        {
            lb = CreateLoadByType(type);
            LoadByType.Add(type, lb);
        }
        return lb;
    }

    static System.Func<UnityEngine.Object[]> CreateLoadByType(System.Type type)
    {
        if (type.IsSubclassOf(typeof(ScriptableObject)))
        {
            return () => { return null; };
        }
        else
        {
            // For other types, builds a reflective call to Resources.LoadAll with an empty path,
            // with the generic method closed over the given type.
            var paramer = new object[] { "" };
            var method = typeof(Resources).GetMethod("LoadAll").MakeGenericMethod(type);
            return () =>
            {
                return (UnityEngine.Object[])method.Invoke(null, paramer);
            };
        }
    }

    public SaveLoaderChildType(string name, ISimpleCollection<TData> obj)
    {
        Name = name;
        this.list = obj;
        var allData = (Application.isEditor) ? Resources.LoadAll<TData>("") : AllLoadedResources.LoadAll<TData>();
        var allTypeGroups = allData.GroupBy(o => o.GetType());
        this.typeToNameToData = allTypeGroups.ToDictionary(group => group.Key, group => group.ToDictionary(o => o.name));
    }

    public override string Serialize()
    {
        // Writes one entry per runtime type present in the collection, each listing the names of
        // that type's objects.
        return JsonConvert.SerializeObject(list.Get().GroupBy(o => o.GetType()).ToDictionary(group => group.Key, group => group.Select(o => o.name)));
    }

    public override void Deserialize(string value)
    {
        // A type not in the index drops all its names, and within a known type any name without an
        // asset is dropped.
        var allDataRelation = JsonConvert.DeserializeObject<Dictionary<System.Type, IEnumerable<string>>>(value)
            .Where(typeNames => typeToNameToData.ContainsKey(typeNames.Key))
            .Select(typeNames => new { typeNames, NameToData = typeToNameToData[typeNames.Key] })
            .SelectMany(a => a.typeNames.Value.Where(a.NameToData.ContainsKey), (a, name) => a.NameToData[name]);

        list.Set(allDataRelation);
    }

    public override SavedDataContainer SaveData()
    {
        throw new System.NotSupportedException();
    }

    public override System.Type GetDataType()
    {
        return typeof(TData);
    }
}
