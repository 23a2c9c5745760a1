// Stand-in of UnityEngine.MonoBehaviour with its coroutines and Invoke; the scheduling lives in Scene.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_State;

        public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return Scene.StartCoroutine(this, (IEnumerator)Scene.Call(this, methodName, value, value != null));
        }
        public void StopAllCoroutines() { Scene.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { Scene.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Scene.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Scene.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Scene.CancelInvoke(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal int m_ReadyFrame;
        internal double m_ReadyTime;
        internal Coroutine m_WaitFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
}
