// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and persistent ones
// (a target object and a method), the latter kept and re-pointed when an object is cloned.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        internal class Persistent { public Object target; public string method; public object argument; }
        [SerializeField] internal List<Persistent> persistent = new List<Persistent>();
        [NonSerialized] protected List<Delegate> listeners = new List<Delegate>();

        /// <summary>What a scene file would hold: call that method of that object, with an optional fixed argument.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null) =>
            persistent.Add(new Persistent { target = target, method = method, argument = argument });
        public void RemoveAllListeners() => listeners.Clear();

        protected void Raise(object[] args)
        {
            foreach (var p in persistent.ToList())
                if (p.target) Player.Call(p.target, p.method, p.argument != null ? new[] { p.argument } : args);
            foreach (var l in listeners.ToList())
                try { l.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => Raise(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => Raise(new object[] { arg0 });
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => Raise(new object[] { arg0, arg1 });
    }
}
