// Stand-in for Unity's coroutine scheduler and yield instructions: null, WaitForSeconds, WaitForFixedUpdate,
// WaitForEndOfFrame, nested IEnumerator, Coroutine and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner;
            this.root = root;
            this.methodName = methodName;
            stack.Push(root);
        }
    }

    internal static class Coroutines
    {
        public enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        static readonly List<Coroutine> running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            running.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = y;
                if (y is WaitForSeconds w)
                {
                    c.resumeTime = Time.time + w.seconds;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            object w = c.waitingFor;
            switch (w)
            {
                case WaitForFixedUpdate _:
                    return phase == Phase.FixedUpdate;
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame;
                case WaitForSeconds _:
                    return phase == Phase.Update && Time.time >= c.resumeTime;
                case CustomYieldInstruction cy:
                    return phase == Phase.Update && !cy.keepWaiting;
                case Coroutine other:
                    return phase == Phase.Update && other.done;
                case AsyncOperation op:
                    return phase == Phase.Update && op.isDone;
                default:
                    return phase == Phase.Update;
            }
        }

        public static void Resume(Phase phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || c.owner.destroyed)
                {
                    continue;
                }
                if (Ready(c, phase))
                {
                    Advance(c);
                }
            }
        }

        public static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner)
            {
                Finish(routine);
            }
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner && c.root == routine)
                {
                    Finish(c);
                }
            }
        }

        public static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner && c.methodName == methodName)
                {
                    Finish(c);
                }
            }
        }

        public static void StopAll(MonoBehaviour owner)
        {
            if (ReferenceEquals(owner, null))
            {
                return;
            }
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    Finish(c);
                }
            }
        }

        public static void Reset()
        {
            running.Clear();
        }
    }

    internal static class Invoker
    {
        class Call
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        static readonly List<Call> calls = new List<Call>();

        public static void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            calls.Add(new Call { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
        }

        public static void Cancel(MonoBehaviour owner, string method)
        {
            calls.RemoveAll(c => ReferenceEquals(c.owner, owner) && (method == null || c.method == method));
        }

        public static void Run()
        {
            foreach (Call c in calls.ToArray())
            {
                if (c.time > Time.time || !calls.Contains(c))
                {
                    continue;
                }
                if (c.owner.destroyed)
                {
                    calls.Remove(c);
                    continue;
                }
                if (c.repeat > 0f)
                {
                    c.time += c.repeat;
                }
                else
                {
                    calls.Remove(c);
                }
                System.Reflection.MethodInfo m = MessageCache.Find(c.owner.GetType(), c.method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + c.owner.GetType().Name + "." + c.method + " couldn't be called.");
                    continue;
                }
                // A method with one parameter is called here with a null argument, while Unity's
                // Invoke calls only methods that take no parameters.
                EngineHost.CallMessage(c.owner, m, m.GetParameters().Length == 0 ? null : new object[] { null });
            }
        }

        public static void Reset()
        {
            calls.Clear();
        }
    }
}
