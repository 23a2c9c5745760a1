// Stands in for iTween: a component added to the moved GameObject that tweens it over scaled time (Time.deltaTime),
// loops if asked, and sends "oncomplete" to its target when done. Only MoveTo, MoveAdd, RotateAdd and ShakePosition.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutSine, easeInOutSine, easeOutExpo, easeInOutCirc }

    public enum LoopType { none, loop, pingPong }

    /// <summary>False pauses a started tween.</summary>
    public bool isRunning;

    string m_Type;
    string m_Method;
    Hashtable m_Args;
    float m_Time = 1f;
    float m_Delay;
    float m_Percent;
    bool m_Reverse;
    bool m_Started;
    bool m_Disposed;
    bool m_IsLocal;
    EaseType m_Ease = EaseType.easeOutExpo;
    LoopType m_Loop = LoopType.none;
    Vector3 m_From;
    Vector3 m_To;
    Vector3 m_Last;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }

    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }

    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }

    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }

    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_Type = type;
        tween.m_Method = method;
        tween.m_Args = args;
        tween.m_Delay = Num(args, "delay", 0f);
        tween.m_IsLocal = args.Contains("islocal") && (bool)args["islocal"];
        if (args.Contains("easetype")) tween.m_Ease = (EaseType)args["easetype"];
        if (args.Contains("looptype")) tween.m_Loop = (LoopType)args["looptype"];
    }

    static float Num(Hashtable args, string key, float def)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : def;
    }

    void Update()
    {
        if (m_Disposed) return;
        if (!m_Started)
        {
            m_Delay -= Time.deltaTime;
            if (m_Delay > 0f) return;
            TweenStart();
            if (m_Disposed) return;
        }
        if (!isRunning) return;
        // Always scaled Time.deltaTime; the ignoretimescale argument, which real iTween reads, has
        // no effect here.
        if (m_Time > 0f) m_Percent += (m_Reverse ? -1f : 1f) * Time.deltaTime / m_Time;
        if (m_Time > 0f && (m_Reverse ? m_Percent > 0f : m_Percent < 1f)) Apply();
        else TweenComplete();
    }

    void TweenStart()
    {
        m_Started = true;
        isRunning = true;
        if (ConflictCheck()) return;
        Transform t = transform;
        m_Last = Vector3.zero;
        switch (m_Type + m_Method)
        {
            case "moveto":
                m_From = m_IsLocal ? t.localPosition : t.position;
                // Reads only x, y and z; the position argument that real iTween's MoveTo accepts
                // is ignored here.
                m_To = new Vector3(Num(m_Args, "x", m_From.x), Num(m_Args, "y", m_From.y), Num(m_Args, "z", m_From.z));
                break;
            case "shakeposition":
                m_From = m_IsLocal ? t.localPosition : t.position;
                m_To = Amount();
                break;
            default:
                // "add" tweens keep the amount still to apply; m_Last is the part already applied.
                m_From = Vector3.zero;
                m_To = Amount();
                break;
        }
        m_Time = Num(m_Args, "time", 1f);
        if (m_Args.Contains("speed")) m_Time = Vector3.Distance(m_From, m_To) / Num(m_Args, "speed", 1f);
    }

    Vector3 Amount()
    {
        // Real iTween also takes these as one amount Vector3; only separate x, y and z are read
        // here.
        return new Vector3(Num(m_Args, "x", 0f), Num(m_Args, "y", 0f), Num(m_Args, "z", 0f));
    }

    /// <summary>An older running tween of the same kind is replaced; an identical one keeps going and this one goes.</summary>
    bool ConflictCheck()
    {
        foreach (iTween item in GetComponents<iTween>())
        {
            if (item == this || !item.isRunning || item.m_Type != m_Type || item.m_Method != m_Method) continue;
            if (SameArgs(item.m_Args, m_Args))
            {
                Dispose();
                return true;
            }
            item.Dispose();
            return false;
        }
        return false;
    }

    static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count) return false;
        foreach (DictionaryEntry e in b)
            if (!a.Contains(e.Key) || !Equals(a[e.Key], e.Value)) return false;
        return true;
    }

    void Apply()
    {
        Transform t = transform;
        float p = Mathf.Clamp01(m_Percent);
        switch (m_Type + m_Method)
        {
            case "moveto":
                Vector3 pos = m_From + (m_To - m_From) * Ease(p);
                if (m_IsLocal) t.localPosition = pos; else t.position = pos;
                break;
            case "moveadd":
                Vector3 move = m_To * Ease(p);
                // Always Space.Self; the space argument that real iTween reads for MoveAdd and
                // RotateAdd is ignored here, and Rotate below likewise.
                t.Translate(move - m_Last);
                m_Last = move;
                break;
            case "rotateadd":
                Vector3 turn = m_To * Ease(p);
                t.Rotate(turn - m_Last);
                m_Last = turn;
                break;
            case "shakeposition":
                float k = 1f - p;
                Vector3 shake = new Vector3(UnityEngine.Random.Range(-m_To.x * k, m_To.x * k),
                    UnityEngine.Random.Range(-m_To.y * k, m_To.y * k), UnityEngine.Random.Range(-m_To.z * k, m_To.z * k));
                if (m_IsLocal) t.localPosition = m_From + shake; else t.position = m_From + shake;
                break;
        }
    }

    float Ease(float p)
    {
        switch (m_Ease)
        {
            case EaseType.easeOutSine: return Mathf.Sin(p * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * p) - 1f);
            case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * p);
            case EaseType.easeInOutCirc:
                p *= 2f;
                if (p < 1f) return -0.5f * (Mathf.Sqrt(1f - p * p) - 1f);
                p -= 2f;
                return 0.5f * (Mathf.Sqrt(1f - p * p) + 1f);
            default: return p;
        }
    }

    void TweenComplete()
    {
        m_Percent = m_Percent > 0.5f ? 1f : 0f;
        Apply();
        // Real iTween waits the delay again before each new loop; here the next loop runs from the
        // next frame.
        if (m_Loop == LoopType.none) Dispose();
        else if (m_Loop == LoopType.loop)
        {
            m_Percent = 0f;
            Apply();
        }
        else m_Reverse = !m_Reverse;
        // Real iTween can also send onstart and onupdate callbacks; this stub sends only
        // oncomplete.
        CallBack("oncomplete");
    }

    void CallBack(string name)
    {
        if (!(m_Args[name] is string method)) return;
        GameObject target = m_Args[name + "target"] as GameObject;
        if (target == null) target = gameObject;
        target.SendMessage(method, m_Args[name + "params"], SendMessageOptions.DontRequireReceiver);
    }

    void Dispose()
    {
        m_Disposed = true;
        isRunning = false;
        Destroy(this);
    }
}
