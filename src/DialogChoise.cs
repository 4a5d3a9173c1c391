/*
 * Stores a text key and an event that Odin, not Unity, serializes.
 */
using Sirenix.Serialization;
using System;

[Serializable]
public class DialogChoise
{
    public string TextKey;
    [OdinSerialize, NonSerialized]
    internal SimpleEvent OnChoiseSelected;
}
