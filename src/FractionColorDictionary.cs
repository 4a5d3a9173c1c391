/*
 * Maps text to a color by substring.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class FractionColorDictionary : SerializedScriptableObject
{
    [OdinSerialize]
    [NonSerialized]
    public Dictionary<string, Color> colorDictionary;

    public Color GetColorByStringPart(string stringToCheck)
    {
        // The first key found inside the string wins, in dictionary enumeration order; for
        // example, a key Guild matches GuildHall. If nothing matches, Default is returned, and a
        // missing Default key throws KeyNotFoundException.
        foreach(string key in colorDictionary.Keys)
        {
            if (stringToCheck.Contains(key))
            {
                return colorDictionary[key];
            }
        }
        return colorDictionary["Default"];
    }
}
