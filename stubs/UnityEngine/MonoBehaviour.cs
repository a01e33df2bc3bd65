// Stand-in for UnityEngine.MonoBehaviour and its coroutines: StartCoroutine, StopAllCoroutines,
// yield null, WaitForSeconds, nested IEnumerator or Coroutine, WWW and AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal double m_resumeAt;
        internal int m_lastFrame = -1;
        internal bool m_done;

        internal Coroutine(IEnumerator routine)
        {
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

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine);
            if (!gameObject.activeInHierarchy)
            {
                // The quotes stay empty here, where Unity's message names the inactive game
                // object.
                Debug.LogError("Coroutine couldn't be started because the the game object '' is inactive!");
                c.m_done = true;
                return c;
            }
            m_coroutines.Add(c);
            c.m_lastFrame = -1;
            c.Step();
            if (c.m_done) m_coroutines.Remove(c);
            return c;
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
    }
}
