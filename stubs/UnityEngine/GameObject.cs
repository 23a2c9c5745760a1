// Stand-in of UnityEngine.GameObject: name, tag, layer, activation and its components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal bool m_ActiveSelf = true;
        internal bool m_Asset;   // part of a prefab or of a copy being built: not in the scene
        internal readonly List<Component> m_Components = new List<Component>();
        readonly Transform m_Transform;

        /// <summary>
        /// Takes any string, where Unity throws when a tag that is not defined in the project is
        /// set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            m_Name = name;
            m_Asset = asset;
            m_Transform = (Transform)AddComponentRaw(typeof(Transform));
            if (!asset) Scene.Roots.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Asset && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) Scene.Refresh(this);
        }

        #region Components

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is BoxCollider2D box) Scene.Colliders.Add(box);
            return c;
        }

        public Component AddComponent(Type type)
        {
            Component c = AddComponentRaw(type);
            if (c is MonoBehaviour mb && activeInHierarchy) Scene.Wake(mb);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component[] GetComponents(Type type) { return m_Components.FindAll(type.IsInstanceOfType).ToArray(); }
        public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

        public Component GetComponentInChildren(Type type)
        {
            foreach (Component c in InChildren(type, false)) return c;
            return null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (Component c in InChildren(typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }

        // Depth-first over this object and its children; inactive objects only when asked.
        internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in m_Components.ToArray()) if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                foreach (Component c in child.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // Inactive objects get no messages.
            if (!activeInHierarchy) return;
            if (!Scene.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        #endregion
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
