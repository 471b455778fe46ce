// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners (AddListener) and the persistent ones the
// inspector wires in a scene (added by the host with AddPersistentListener, counted by GetPersistentEventCount).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> persistent = new List<Delegate>();
        internal readonly List<Delegate> runtime = new List<Delegate>();

        public int GetPersistentEventCount()
        {
            return persistent.Count;
        }

        protected void InvokeAll(object[] args)
        {
            foreach (Delegate d in persistent.ToArray())
            {
                Call(d, args);
            }
            foreach (Delegate d in runtime.ToArray())
            {
                Call(d, args);
            }
        }

        static void Call(Delegate d, object[] args)
        {
            if (d.Target is Object o && o == null)
            {
                return;
            }
            // A listener that throws is logged and the later ones still run in this stub; in Unity
            // the exception leaves Invoke and skips them.
            try
            {
                d.DynamicInvoke(args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary>A copy whose listeners on copied objects point at the copies (Instantiate).</summary>
        internal UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in persistent)
            {
                object target = d.Target == null ? null : remap(d.Target);
                copy.persistent.Add(target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>Stand-in only: a call wired in the inspector (a persistent listener).</summary>
        public void AddPersistentListener(UnityAction call)
        {
            persistent.Add(call);
        }

        public void Invoke()
        {
            InvokeAll(new object[0]);
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>Stand-in only: a call wired in the inspector (a persistent listener).</summary>
        public void AddPersistentListener(UnityAction<T0> call)
        {
            persistent.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 });
        }
    }
}
