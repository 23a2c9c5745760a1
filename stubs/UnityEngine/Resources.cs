// Stand-in of Unity's Resources: reads the Resources folder beside the build output
// (.prefab files as JSON GameObjects, .txt files as TextAssets); absent files give null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        // A prefab gives its root GameObject, or the root's component of the asked type.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = LoadAsset(path);
            if (asset is GameObject go && !systemTypeInstance.IsInstanceOfType(go))
                return typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static Object LoadAsset(string path)
        {
            if (s_Cache.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only files ending in .prefab or .txt are found. Unity also loads other imported
            // assets, including TextAssets made from .json or .bytes files.
            if (File.Exists(file + ".prefab")) asset = PrefabFile.Build(File.ReadAllText(file + ".prefab"));
            else if (File.Exists(file + ".txt")) asset = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file + ".txt"));
            s_Cache[path] = asset;
            return asset;
        }
    }

    // Builds a prefab asset (not in the scene, nothing awakes) from its JSON file.
    internal static class PrefabFile
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Build(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                var pending = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = BuildObject(doc.RootElement, null, pending);
                // Fields are set once all objects exist, so paths can point anywhere below the root.
                foreach (var p in pending)
                    foreach (JsonProperty field in p.Value.EnumerateObject())
                        SetField(p.Key, field.Name, field.Value, root);
                return root;
            }
        }

        static GameObject BuildObject(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
        {
            JsonElement v;
            var go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true);
            if (parent != null) go.transform.SetParentRaw(parent);
            if (e.TryGetProperty("active", out v)) go.m_ActiveSelf = v.GetBoolean();
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (e.TryGetProperty("position", out v)) go.transform.m_LocalPosition = (Vector3)Convert(v, typeof(Vector3), null, null);
            if (e.TryGetProperty("scale", out v)) go.transform.m_LocalScale = (Vector3)Convert(v, typeof(Vector3), null, null);
            if (e.TryGetProperty("rotation", out v)) go.transform.m_LocalRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), null, null));
            if (e.TryGetProperty("components", out v))
                foreach (JsonProperty c in v.EnumerateObject())
                {
                    Type type = FindComponentType(c.Name);
                    if (type == null) { Debug.LogError("Prefab " + go.name + ": unknown component " + c.Name); continue; }
                    Component comp = type == typeof(Transform) ? go.transform : go.AddComponentRaw(type);
                    pending.Add(new KeyValuePair<Component, JsonElement>(comp, c.Value));
                }
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement child in v.EnumerateArray()) BuildObject(child, go.transform, pending);
            return go;
        }

        static void SetField(Component target, string name, JsonElement value, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType, target.gameObject, root)); return; }
            }
            PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p != null && p.CanWrite) p.SetValue(target, Convert(value, p.PropertyType, target.gameObject, root));
            else Debug.LogError("Prefab " + root.name + ": " + target.GetType().Name + " has no field " + name);
        }

        static object Convert(JsonElement v, Type type, GameObject owner, GameObject root)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return v.GetBoolean();
                case JsonValueKind.Number:
                    if (type.IsEnum) return Enum.ToObject(type, v.GetInt64());
                    return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    return FromString(v.GetString(), type, owner, root);
                case JsonValueKind.Array:
                    return FromArray(v, type, owner, root);
                default:
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }

        static object FromString(string s, Type type, GameObject owner, GameObject root)
        {
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s, true);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                Transform t = s == "" ? root.transform : root.transform.Find(s);
                if (t == null) { Debug.LogError("Prefab " + root.name + ": no object at " + s); return null; }
                return type == typeof(GameObject) ? t.gameObject : (object)t.GetComponent(type);
            }
            // "Type.Method": a delegate (NGUI's EventDelegate) on the behaviour of that type on this object or its nearest parent.
            int dot = s.LastIndexOf('.');
            string typeName = s.Substring(0, Math.Max(dot, 0)), method = s.Substring(dot + 1);
            for (Transform t = owner.transform; t != null; t = t.m_Parent)
                foreach (Component c in t.gameObject.m_Components)
                    if (c.GetType().Name == typeName) return Activator.CreateInstance(type, c, method);
            Debug.LogError("Prefab " + root.name + ": no " + typeName + " for " + s);
            return null;
        }

        static object FromArray(JsonElement v, Type type, GameObject owner, GameObject root)
        {
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                var n = new List<float>();
                foreach (JsonElement e in v.EnumerateArray()) n.Add(e.GetSingle());
                float At(int i, float d) { return i < n.Count ? n[i] : d; }
                if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
            }
            Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
            foreach (JsonElement e in v.EnumerateArray())
            {
                object item = Convert(e, elem, owner, root);
                if (item != null || e.ValueKind != JsonValueKind.String) list.Add(item);   // a failed lookup is left out
            }
            if (!type.IsArray) return list;
            Array array = Array.CreateInstance(elem, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        #region Types

        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        // Component types by simple name over the loaded assemblies (the game's and the plugins' included).
        static Type FindComponentType(string name)
        {
            if (s_Types.TryGetValue(name, out Type found)) return found;
            foreach (string a in new[] { "Game", "Plugins" })
                try { Assembly.Load(a); } catch (Exception) { }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) found = t;
                if (found != null) break;
            }
            s_Types[name] = found;
            return found;
        }

        #endregion
    }
}
