// Stand-in of the Unity player loop: the scene's objects, lifecycle calls, coroutines, Invoke, 2D triggers, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<BoxCollider2D> Colliders = new List<BoxCollider2D>();
        internal static int Frame;

        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> s_Overlaps = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly List<Action> s_Posted = new List<Action>();

        class Invocation { public MonoBehaviour Owner; public string Method; public double Time; public float Repeat; }

        #region Frame

        internal static void Step()
        {
            Frame++;
            Time.Advance();
            Input.NextFrame();
            Action[] posted = s_Posted.ToArray();
            s_Posted.Clear();
            foreach (Action a in posted) Guard(a);
            RunStarts();
            CheckTriggers();
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (b.m_State && b.m_Started) Call(b, "Update", null, false, true);
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (b.m_State && b.m_Started) Call(b, "LateUpdate", null, false, true);
            RunDestroys();
        }

        // Start runs once, before the first Update of an active and enabled behaviour.
        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour b in s_Behaviours.ToArray())
                    if (b.m_State && !b.m_Started)
                    {
                        b.m_Started = any = true;
                        // Start is called like any other method, and its return value is dropped.
                        // A Start declared to return IEnumerator therefore only creates an
                        // iterator, and its body never runs. Unity runs such a Start as a
                        // coroutine.
                        Call(b, "Start", null, false, true);
                    }
            }
        }

        internal static void Post(Action action) { s_Posted.Add(action); }

        #endregion

        #region Lifecycle

        // Brings every behaviour below go in line with its object's activation: Awake, OnEnable, OnDisable;
        // deactivation stops the coroutines.
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    if (go.activeInHierarchy && !mb.m_Awoken) Wake(mb);
                    else UpdateState(mb);
                    if (!go.activeInHierarchy) StopCoroutines(mb);
                }
            foreach (Transform child in go.transform.m_Children.ToArray()) Refresh(child.gameObject);
        }

        // Puts a built copy into the scene and wakes its active behaviours.
        internal static void Activate(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.m_Asset = false;
            if (root.transform.m_Parent == null) Roots.Add(root);
            Refresh(root);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            mb.m_Awoken = true;
            s_Behaviours.Add(mb);
            Call(mb, "Awake", null, false, true);
            UpdateState(mb);
        }

        internal static void UpdateState(MonoBehaviour mb)
        {
            bool want = mb.m_Awoken && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
            if (want == mb.m_State) return;
            mb.m_State = want;
            Call(mb, want ? "OnEnable" : "OnDisable", null, false, true);
        }

        // Active components of the type in hierarchy order.
        internal static IEnumerable<Component> AllComponents(Type type)
        {
            foreach (GameObject root in Roots.ToArray())
                foreach (Component c in root.InChildren(type, false)) yield return c;
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
        }

        static void RunDestroys()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var pair in s_Destroys.ToArray())
                    if (pair.Value <= Time.s_Time + 1e-6)
                    {
                        s_Destroys.Remove(pair);
                        if (!pair.Key.m_Destroyed) DestroyNow(pair.Key);
                        any = true;
                    }
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            Colliders.RemoveAll(c => c.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                return;
            }
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Transform>(true);
                go.transform.SetParentRaw(null);
                Roots.Remove(go);
                foreach (Transform t in all) foreach (Component c in t.gameObject.m_Components.ToArray()) DestroyComponent(c);
                foreach (Transform t in all) t.gameObject.m_Destroyed = true;
            }
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.gameObject.m_Components.Remove(comp);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb.m_State) { mb.m_State = false; Call(mb, "OnDisable", null, false, true); }
                if (mb.m_Awoken) Call(mb, "OnDestroy", null, false, true);
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.m_Done = true;
                return co;
            }
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines) if (co.m_Owner == (object)owner) co.m_Done = true;
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        // Runs the routine to its next yield and notes what it waits for.
        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.m_Done) return;
            if (!more) { co.m_Done = true; s_Coroutines.Remove(co); return; }
            object y = co.m_Routine.Current;
            co.m_ReadyFrame = Frame + 1;
            // Only WaitForSeconds and a Coroutine are waited on. Anything else that is yielded
            // waits one frame, including an IEnumerator such as WaitUntil. Unity treats a yielded
            // IEnumerator as a nested routine and resumes the caller once it finishes.
            co.m_ReadyTime = y is WaitForSeconds w ? Time.s_Time + w.m_Seconds : 0;
            co.m_WaitFor = y as Coroutine;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                bool ready = co.m_WaitFor != null ? co.m_WaitFor.m_Done
                    : Frame >= co.m_ReadyFrame && Time.s_Time + 1e-6 >= co.m_ReadyTime;
                if (ready) Advance(co);
            }
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new Invocation { Owner = owner, Method = method, Time = Time.s_Time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(inv) || inv.Time > Time.s_Time + 1e-6) continue;
                if (inv.Repeat >= 0) inv.Time += Math.Max(inv.Repeat, 1e-6);
                else s_Invokes.Remove(inv);
                Call(inv.Owner, inv.Method, null, false);
            }
        }

        #endregion

        #region Messages and calls

        // Calls the method of that name (private too) on each behaviour of go; true if one had it.
        internal static bool Send(GameObject go, string method, object value)
        {
            bool found = false;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && FindMethod(mb.GetType(), method, value != null) != null)
                {
                    found = true;
                    Call(mb, method, value, value != null);
                }
            return found;
        }

        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();

        // A method of that name taking no argument; with an argument, one taking it is preferred.
        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (s_Methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && none == null) none = m;
                    if (n == 1 && one == null) one = m;
                }
            found = withArg ? one ?? none : none;
            s_Methods[(type, name, withArg)] = found;
            return found;
        }

        // Calls a method by name; exceptions are logged, as Unity does. Returns the method's result.
        internal static object Call(MonoBehaviour target, string name, object arg, bool withArg, bool optional = false)
        {
            MethodInfo m = FindMethod(target.GetType(), name, withArg);
            if (m == null)
            {
                if (!optional) Debug.LogError("Trying to call method " + target.GetType().Name + "." + name + " that does not exist.");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        #endregion

        #region Triggers

        // Enabled BoxCollider2Ds on active objects whose boxes start or stop overlapping.
        static void CheckTriggers()
        {
            // Any two enabled boxes that overlap send the messages; isTrigger and rigidbodies play
            // no part. Unity sends 2D trigger messages only when at least one collider is a
            // trigger and at least one has a Rigidbody2D. OnTriggerStay2D is never sent here,
            // while Unity sends it on each physics step while the colliders overlap.
            var live = Colliders.FindAll(c => !c.m_Destroyed && c.enabled && c.gameObject.activeInHierarchy);
            var boxes = live.ConvertAll(c => c.WorldBox());
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (live[i].gameObject == live[j].gameObject || !Overlap(boxes[i], boxes[j])) continue;
                    var pair = live[i].GetInstanceID() < live[j].GetInstanceID() ? (live[i], live[j]) : (live[j], live[i]);
                    now.Add(pair);
                    if (!s_Overlaps.Contains(pair)) SendPair(pair, "OnTriggerEnter2D");
                }
            foreach (var pair in s_Overlaps)
                if (!now.Contains(pair)) SendPair(pair, "OnTriggerExit2D");
            s_Overlaps.Clear();
            s_Overlaps.UnionWith(now);
        }

        static bool Overlap(Rect a, Rect b)
        {
            return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
        }

        static void SendPair((BoxCollider2D a, BoxCollider2D b) pair, string message)
        {
            if (pair.a.gameObject.activeInHierarchy && !pair.a.m_Destroyed) Send(pair.a.gameObject, message, pair.b);
            if (pair.b.gameObject.activeInHierarchy && !pair.b.m_Destroyed) Send(pair.b.gameObject, message, pair.a);
        }

        #endregion
    }
}
