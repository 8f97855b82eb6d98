// Stand-in for the Unity engine's coroutines (Coroutine, WaitForSeconds, WaitForSecondsRealtime,
// WaitUntil) and delayed calls (MonoBehaviour.Invoke). A coroutine runs at once up to its first
// yield, then resumes in the frames after it, after the Updates: `null` waits one frame,
// WaitForSeconds waits in scaled time, a nested IEnumerator (WaitUntil, WaitForSecondsRealtime and
// WWW are ones) runs inside it until it ends, a Coroutine is waited for until it ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : IEnumerator
    {
        private readonly float seconds;
        private float until = -1f;

        public WaitForSecondsRealtime(float time) { seconds = time; }

        object IEnumerator.Current { get { return null; } }

        bool IEnumerator.MoveNext()
        {
            if (until < 0f) until = Time.realtime + seconds;
            if (Time.realtime < until) return true;
            until = -1f;
            return false;
        }

        void IEnumerator.Reset() { until = -1f; }
    }

    public sealed class WaitUntil : IEnumerator
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }

        object IEnumerator.Current { get { return null; } }

        bool IEnumerator.MoveNext() { return !predicate(); }

        void IEnumerator.Reset() { }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        private sealed class DelayedCall
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal float due;
            internal int frame;
        }

        private static readonly List<DelayedCall> invokes = new List<DelayedCall>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!World.IsLive(owner.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Step(Coroutine c)
        {
            c.waitingFor = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    World.Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = y;
                c.yieldFrame = Time.frame;
                if (y is WaitForSeconds w) c.resumeAt = Time.now + w.seconds;
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        private static bool Ready(Coroutine c)
        {
            if (c.yieldFrame >= Time.frame) return false;
            object y = c.waitingFor;
            if (y is WaitForSeconds) return Time.now >= c.resumeAt;
            if (y is Coroutine other) return other.done;
            // Every other yielded value resumes in the next frame's coroutine step, after the
            // Updates; Unity instead resumes WaitForFixedUpdate after FixedUpdate and
            // WaitForEndOfFrame at the end of the frame.
            return true;
        }

        // The coroutine step of a frame, after the Updates.
        internal static void Resume()
        {
            foreach (Coroutine c in running.ToArray())
                if (!c.done && Ready(c)) Step(c);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner) Finish(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == owner && c.methodName == methodName) Finish(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == owner) Finish(c);
        }

        // --- Invoke ---

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            invokes.Add(new DelayedCall { owner = owner, methodName = methodName, due = Time.now + time, frame = Time.frame });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(d => d.owner == owner);
        }

        internal static void RunInvokes()
        {
            List<DelayedCall> due = invokes.FindAll(d => d.frame < Time.frame && d.due <= Time.now);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (DelayedCall d in due)
            {
                if (!invokes.Remove(d) || d.owner.destroyed) continue;
                MethodInfo m = World.FindMethod(d.owner.GetType(), d.methodName);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + d.owner.GetType().Name + "." + d.methodName + " couldn't be called.");
                    continue;
                }
                World.Send(d.owner, d.methodName);
            }
        }
    }
}
