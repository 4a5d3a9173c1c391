// Stand-in for Odin Inspector and Serializer (Sirenix): the attributes do nothing, and the
// serialized bases are plain MonoBehaviour and ScriptableObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// A plain MonoBehaviour here; Odin's version also serializes fields Unity cannot, such as
    /// dictionaries.
    /// </summary>
    public class SerializedMonoBehaviour : MonoBehaviour { }
    public class SerializedScriptableObject : ScriptableObject { }
    [AttributeUsage(AttributeTargets.Method)] public class ButtonAttribute : Attribute { public ButtonAttribute() { } public ButtonAttribute(string name) { } }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class OdinSerializeAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class PreviouslySerializedAsAttribute : Attribute { public PreviouslySerializedAsAttribute(string name) { } }
}

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
            return source;
        }
    }
}
