// Stand-in of UnityEngine.Component and Behaviour: what a component reaches through its GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public Renderer renderer { get { return m_GameObject.GetComponent<Renderer>(); } }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Scene.UpdateState(mb);
            }
        }
    }
}
