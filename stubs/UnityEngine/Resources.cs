// Stand-in for the Unity engine's Resources: each asset is a JSON file at its Resources path,
// {"type": "ClassName", field: value…}; a string where an asset is expected is that asset's path,
// a polymorphic value names its class in "type", and art is a blank placeholder named after its path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>The folder that holds the assets.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly Type[] art = { typeof(Sprite), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Mesh), typeof(Video.VideoClip), typeof(GameObject) };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            if (path.EndsWith(".json")) path = path[..^5];
            if (loaded.TryGetValue(Root + ":" + path, out var cached) && cached) return Fit(cached, type);
            var file = Path.Combine(Root, path + ".json");
            if (File.Exists(file))
            {
                var json = JObject.Parse(File.ReadAllText(file));
                if (json["type"] == null) return null; // a settings file, not an asset
                var assetType = FindType((string)json["type"]) ?? throw new InvalidDataException($"{file}: unknown type '{json["type"]}'");
                var asset = (Object)Activator.CreateInstance(assetType, true);
                asset.name = Path.GetFileName(path);
                loaded[Root + ":" + path] = asset;
                Fill(asset, json);
                Defaults(asset);
                if (asset is ScriptableObject) { Player.Call(asset, "Awake"); Player.Call(asset, "OnEnable"); }
                return Fit(asset, type);
            }
            // When no JSON file exists for the path, a blank placeholder is still returned if the
            // requested type is one of the art types or related to one by inheritance, unlike
            // Unity, whose Resources.Load returns null for a path with no asset.
            var artType = art.FirstOrDefault(a => a == type || a.IsSubclassOf(type) && type != typeof(Object) || type.IsSubclassOf(a));
            if (artType == null && typeof(Component).IsAssignableFrom(type)) artType = typeof(GameObject); // a prefab loaded as one of its components
            if (artType == null) return null;
            var placeholder = artType == typeof(GameObject) ? Prefab(path) : (Object)Activator.CreateInstance(type.IsAbstract ? artType : type, true);
            placeholder.name = Path.GetFileName(path);
            loaded[Root + ":" + path] = placeholder;
            return Fit(placeholder, type);
        }

        static GameObject Prefab(string path)
        {
            var go = new GameObject(Path.GetFileName(path));
            go.SetActiveQuietly(false);
            GameObject.all.Remove(go);
            return go;
        }

        static Object Fit(Object asset, Type type) =>
            type.IsInstanceOfType(asset) ? asset : asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path.Trim('/'));
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.GetRelativePath(Root, f).Replace('\\', '/'), type)).Where(a => a != null).ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync<Object>(path);
        /// <summary>
        /// The asset is loaded synchronously before the request is returned, and the request is
        /// already done, unlike Unity, which loads it over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
        /// <summary>
        /// Nothing is unloaded here and the returned operation is already done, unlike Unity, which
        /// frees assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        /// <summary>Names an asset made in code (a prefab a builder makes) under a Resources path.</summary>
        public static void Register(string path, Object asset) => loaded[Root + ":" + path] = asset;

        public static Type FindType(string name)
        {
            if (name == null) return null;
            if (types.TryGetValue(name, out var t)) return t;
            t = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly).Assemblies.Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .Where(x => x.FullName == name || x.FullName?.Replace('+', '.') == name || x.Name == name)
                .OrderBy(x => x.Assembly == typeof(Object).Assembly || x.Namespace?.StartsWith("System") == true ? 1 : 0).FirstOrDefault();
            return types[name] = t;
        }

        /// <summary>Sets the serialized fields of an object from a JSON object.</summary>
        public static void Fill(object target, JObject json)
        {
            foreach (var p in json.Properties())
            {
                if (p.Name == "type") continue;
                var f = SerializedFields.Field(target.GetType(), p.Name);
                if (f == null) { Debug.LogWarning($"{target.GetType().Name} has no field '{p.Name}'"); continue; }
                f.SetValue(target, Convert(p.Value, f.FieldType));
            }
        }

        /// <summary>As Unity's serializer does, a serializable class or list field it keeps is never left null.</summary>
        static void Defaults(object target)
        {
            foreach (var f in SerializedFields.Fields(target.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(target) != null || f.IsNotSerialized || t.IsAbstract || t.IsInterface || typeof(Object).IsAssignableFrom(t) || t == typeof(string)) continue;
                if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsClass && (t.IsSerializable || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && t.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(target, Activator.CreateInstance(t));
            }
        }

        public static object Convert(JToken token, Type type)
        {
            if (token == null || token.Type == JTokenType.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                return token.Type == JTokenType.String ? Load((string)token, type) : throw new InvalidDataException($"an asset path is expected at {token.Path}");
            if (type == typeof(string)) return (string)token;
            if (type.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, (long)token);
            if (type.IsPrimitive || type == typeof(decimal)) return token.ToObject(type);
            var nullable = Nullable.GetUnderlyingType(type);
            if (nullable != null) return Convert(token, nullable);
            if (type.IsArray && type.GetArrayRank() == 2)
            {
                var rows = ((JArray)token).Select(r => ((JArray)r).Select(i => Convert(i, type.GetElementType())).ToArray()).ToArray();
                var grid = Array.CreateInstance(type.GetElementType(), rows.Length, rows.Length == 0 ? 0 : rows.Max(r => r.Length));
                for (int i = 0; i < rows.Length; i++) for (int j = 0; j < rows[i].Length; j++) grid.SetValue(rows[i][j], i, j);
                return grid;
            }
            if (type.IsArray)
            {
                var items = ((JArray)token).Select(i => Convert(i, type.GetElementType())).ToArray();
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType)
            {
                var def = type.GetGenericTypeDefinition();
                var args = type.GetGenericArguments();
                if (def == typeof(List<>) || def == typeof(HashSet<>) || def == typeof(Queue<>) || def == typeof(IList<>) || def == typeof(IEnumerable<>))
                {
                    var listType = def == typeof(IList<>) || def == typeof(IEnumerable<>) ? typeof(List<>).MakeGenericType(args) : type;
                    var list = Activator.CreateInstance(listType);
                    var add = listType.GetMethod(def == typeof(Queue<>) ? "Enqueue" : "Add");
                    foreach (var i in (JArray)token) add.Invoke(list, new[] { Convert(i, args[0]) });
                    return list;
                }
                if (def == typeof(Dictionary<,>) || def == typeof(IDictionary<,>))
                {
                    var dict = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args));
                    if (token is JObject o)
                        foreach (var p in o.Properties()) dict[Convert(new JValue(p.Name), args[0])] = Convert(p.Value, args[1]);
                    else
                        foreach (var e in (JArray)token) dict[Convert(e["key"], args[0])] = Convert(e["value"], args[1]);
                    return dict;
                }
            }
            if (token is JValue v && type.IsValueType && v.Value != null && type.GetConstructor(new[] { v.Value.GetType() }) != null)
                return Activator.CreateInstance(type, v.Value);
            var jo = (JObject)token;
            var actual = jo["type"] != null ? FindType((string)jo["type"]) ?? throw new InvalidDataException($"unknown type '{jo["type"]}' at {token.Path}") : type;
            var obj = Activator.CreateInstance(actual, true);
            Fill(obj, jo);
            Defaults(obj);
            return obj;
        }
    }
}
