/*
 * Returns the value under key, or builds one with new TValue() or createNew, stores it and returns
 * it, so later calls get that same instance. EventSystem uses this to create empty buckets on
 * demand.
 */
using System;
using System.Collections.Generic;

public static class DictionaryExtention
{
    public static TValue GetOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key) where TValue : new()
    {
        if (!dict.TryGetValue(key, out var value))
        {
            value = new TValue();
            dict.Add(key, value);
        }
        return value;
    }

    public static TValue GetOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> createNew)
    {
        if (!dict.TryGetValue(key, out var value))
        {
            value = createNew();
            dict.Add(key, value);
        }
        return value;
    }
}
