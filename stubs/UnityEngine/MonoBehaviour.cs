// Stand-in for UnityEngine.MonoBehaviour and its coroutines: StartCoroutine/StopCoroutine, Invoke,
// yield null, WaitForSeconds, nested IEnumerator or Coroutine, WWW and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour m_owner;
        internal readonly string m_name;
        internal readonly IEnumerator m_routine;
        internal object m_wait;
        internal double m_resumeAt;
        internal int m_lastFrame = -1;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            m_owner = owner;
            m_routine = routine;
            m_name = name;
            m_stack.Push(routine);
        }

        internal static bool IsDone(object wait)
        {
            switch (wait)
            {
                case Coroutine c: return c.m_done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        // Runs until the next yield that waits; true once the routine has ended.
        internal bool Step()
        {
            if (m_done) return true;
            if (m_lastFrame == Time.frameCount) return false;
            if (m_wait is WaitForSeconds)
            {
                if (Time.timeAsDouble < m_resumeAt - 1e-6) return false;
            }
            else if (m_wait != null && !IsDone(m_wait)) return false;
            m_wait = null;
            m_lastFrame = Time.frameCount;
            while (true)
            {
                IEnumerator top = m_stack.Peek();
                if (!top.MoveNext())
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { m_done = true; return true; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { m_stack.Push(nested); continue; }
                if (current is WaitForSeconds w) m_resumeAt = Time.timeAsDouble + w.m_seconds;
                m_wait = current is YieldInstruction || current is AsyncOperation || current is WWW ? current : null;
                if (m_wait is Coroutine c && c.m_done) m_wait = null;
                return false;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, double>> m_invokes = new List<KeyValuePair<string, double>>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : new object[0];
            return Start((IEnumerator)m.Invoke(this, args), methodName);
        }

        private Coroutine Start(IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine(this, routine, name);
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                c.m_done = true;
                return c;
            }
            m_coroutines.Add(c);
            c.m_lastFrame = -1;
            c.Step();
            if (c.m_done) m_coroutines.Remove(c);
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_coroutines) if (c.m_name == methodName) c.m_done = true;
            m_coroutines.RemoveAll(c => c.m_done);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_coroutines) if (c.m_routine == routine) c.m_done = true;
            m_coroutines.RemoveAll(c => c.m_done);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.m_done = true;
            m_coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines) c.m_done = true;
            m_coroutines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray())
            {
                if (!c.m_done) c.Step();
                if (!gameObject.activeInHierarchy) break;
            }
            m_coroutines.RemoveAll(c => c.m_done);
        }

        public void Invoke(string methodName, float time)
        {
            m_invokes.Add(new KeyValuePair<string, double>(methodName, Time.timeAsDouble + time));
        }

        public void CancelInvoke() { m_invokes.Clear(); }

        public void CancelInvoke(string methodName) { m_invokes.RemoveAll(i => i.Key == methodName); }

        internal void RunInvokes()
        {
            foreach (KeyValuePair<string, double> i in m_invokes.ToArray())
            {
                if (Time.timeAsDouble + 1e-6 < i.Value) continue;
                m_invokes.Remove(i);
                Engine.Call(this, i.Key);
            }
        }
    }
}
