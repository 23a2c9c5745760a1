// Stands in for NGUI's EventDelegate: a call to a method by name on a behaviour, or to a plain callback.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    object m_Target;
    string m_MethodName;
    Callback m_Callback;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        m_Target = target;
        m_MethodName = methodName;
    }

    public EventDelegate(Callback call)
    {
        m_Callback = call;
        if (call != null)
        {
            m_Target = call.Target;
            m_MethodName = call.Method.Name;
        }
    }

    /// <summary>Calls the callback, or the named method (private too) on the target.</summary>
    public void Execute()
    {
        if (m_Callback != null)
        {
            m_Callback();
            return;
        }
        if (m_Target == null || string.IsNullOrEmpty(m_MethodName)) return;
        for (Type t = m_Target.GetType(); t != null; t = t.BaseType)
        {
            // This stub finds only methods that take no arguments (Type.EmptyTypes), so a method
            // with parameters is logged as missing. NGUI's EventDelegate can also call methods
            // with parameters that are set on the delegate.
            MethodInfo mi = t.GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (mi != null)
            {
                mi.Invoke(m_Target, null);
                return;
            }
        }
        Debug.LogError("EventDelegate: no method " + m_MethodName + " on " + m_Target.GetType().Name);
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        if (obj is Callback cb)
            return cb.Equals(m_Callback) || (ReferenceEquals(cb.Target, m_Target) && cb.Method.Name == m_MethodName);
        EventDelegate del = obj as EventDelegate;
        if (del == null) return false;
        if (m_Callback != null && m_Callback.Equals(del.m_Callback)) return true;
        return ReferenceEquals(m_Target, del.m_Target) && m_MethodName == del.m_MethodName;
    }

    public override int GetHashCode()
    {
        return m_MethodName == null ? 0 : m_MethodName.GetHashCode();
    }

    /// <summary>Runs every delegate of the list; one that fails is logged and the rest still run.
    /// A delegate may remove itself from the list while it runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        // This stub has no one-shot flag, so every delegate stays in the list after it runs. In
        // NGUI, delegates added as one-shot are removed once they have run.
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try
                {
                    del.Execute();
                }
                catch (Exception ex)
                {
                    Debug.LogError((ex.InnerException ?? ex).ToString());
                }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            ++i;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate del in list)
            if (del != null && del.Equals(callback)) return del;
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate del in list)
            if (del != null && del.Equals(ev)) return;
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null && list[i].Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
