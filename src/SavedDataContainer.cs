/*
 * Holds a named snapshot of data for later serialization; the generic form copies its items into
 * an array when built, so later changes to the source don't alter what GetSerializeData writes.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public abstract class SavedDataContainer
{
    public SavedDataContainer(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }
    public abstract string GetSerializeData();
}

public class SavedDataContainer<T> : SavedDataContainer
{
    T[] data;
    public SavedDataContainer(string name, IEnumerable<T> _data) : base(name)
    {
        this.data = _data.ToArray();
    }

    public override string GetSerializeData()
    {
        return JsonConvert.SerializeObject(data);
    }
}
