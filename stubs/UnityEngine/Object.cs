// Stand-in of UnityEngine.Object: Unity's null for destroyed objects, Instantiate, Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name = "";
        internal bool m_Destroyed;
        static int s_NextId;
        readonly int m_Id = ++s_NextId;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public int GetInstanceID() { return m_Id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return m_Id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        #region Destroy

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            Scene.ScheduleDestroy(obj, t);
        }
        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
        /// <summary>
        /// Does nothing here, where Unity keeps the object's root alive when a new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        #endregion

        #region Find

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in Scene.AllComponents(type)) return c;
            return null;
        }

        #endregion

        #region Instantiate

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            Transform src = original is GameObject g ? g.transform : original is Component c ? c.transform : null;
            // Assets such as materials, textures and text assets throw here, where Unity's
            // Instantiate copies them as well.
            if (src == null) throw new ArgumentException("Cannot instantiate " + original.GetType().Name);
            return Instantiate(original, src.position, src.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var plain = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(srcGo, map);
            foreach (var pair in map)
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map, plain);
            copy.name = srcGo.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Scene.Activate(copy);
            return original is GameObject ? copy : map[original];
        }

        // Builds the copied hierarchy (not yet in the scene) and maps each original object to its copy.
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                map[c] = go.AddComponentRaw(c.GetType());
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_Destroyed) continue;
                CloneTree(child.gameObject, map).transform.SetParentRaw(t);
            }
            return go;
        }

        // Copies roughly what Unity's serializer would: plain values and strings, object references (remapped
        // into the copy), arrays and lists of these, and the game's and plugins' own classes (copied deeply).
        // Delegates and framework objects (dictionaries and the like) keep the copy's own value.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Dictionary<object, object> plain)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied too, unless they are readonly or NonSerialized,
                    // where Unity's copy carries only public fields and those marked
                    // SerializeField.
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    object v = f.GetValue(src);
                    if (IsCopyable(v == null ? f.FieldType : v.GetType())) f.SetValue(dst, CopyValue(v, map, plain));
                }
        }

        static bool IsCopyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return IsCopyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsCopyable(t.GetGenericArguments()[0]);
            return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, Dictionary<object, object> plain)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, plain), i);
                return na;
            }
            if (v is IList list)
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) nl.Add(CopyValue(e, map, plain));
                return nl;
            }
            // A plain object reached twice yields one shared copy here, where Unity's serializer
            // writes each reference inline and so yields separate copies.
            if (plain.TryGetValue(v, out object done)) return done;
            Type t = v.GetType();
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            plain[v] = copy;
            CopyFields(v, copy, map, plain);
            return copy;
        }

        #endregion
    }
}
