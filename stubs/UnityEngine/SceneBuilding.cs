// Stand-in for the Unity editor's scene files: the two helpers a scene builder uses to make objects,
// set their serialized fields the way a scene file would, and give unset view fields blank
// placeholders.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public static class SceneBuilding
    {
        /// <summary>A new object under parent (a scene root when null) with the given components.</summary>
        public static GameObject Make(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>Sets a serialized field by name; an array given for a list field becomes the list.</summary>
        public static T Set<T>(this T target, string field, object value)
        {
            var f = SerializedFields.Field(target.GetType(), field) ?? throw new ArgumentException($"{target.GetType().Name} has no field {field}");
            if (value is Array a && !f.FieldType.IsArray && typeof(IList).IsAssignableFrom(f.FieldType))
            {
                var list = (IList)Activator.CreateInstance(f.FieldType);
                foreach (var item in a) list.Add(item);
                value = list;
            }
            f.SetValue(target, value);
            return target;
        }

        /// <summary>Gives each unset serialized field of a stand-in view type (texts, images, buttons,
        /// animators, transforms…) a blank placeholder: a child object named after the field.</summary>
        public static T Views<T>(this T component) where T : Component
        {
            foreach (var f in SerializedFields.Fields(component.GetType()))
            {
                var type = f.FieldType == typeof(TMPro.TMP_Text) ? typeof(TMPro.TextMeshProUGUI) : f.FieldType;
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract)
                {
                    if ((Object)f.GetValue(component) != null) continue;
                    var child = Make(f.Name, component.transform);
                    f.SetValue(component, type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform : (object)child.AddComponent(type));
                }
                else if (f.GetValue(component) == null && type.IsGenericType && typeof(IList).IsAssignableFrom(type) && !type.IsAbstract)
                    f.SetValue(component, Activator.CreateInstance(type));
            }
            return component;
        }
    }
}
