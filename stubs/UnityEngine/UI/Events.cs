// Stand-in for UnityEngine.Events' UnityEvent and UnityAction: the calls the inspector wires (here the scene data), then the listeners added in code, in order on Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // One call wired in the inspector: its target, its method and the fixed argument it is given (null for none).
    public class PersistentCall
    {
        public Object target;
        public string method, argument;
    }

    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistent = new List<PersistentCall>();

        public int GetPersistentEventCount() { return persistent.Count; }
        public Object GetPersistentTarget(int index) { return persistent[index].target; }
        public string GetPersistentMethodName(int index) { return persistent[index].method; }
        /// <summary>The stand-in's own: the fixed argument the inspector gives the call, null for none.</summary>
        public string GetPersistentArgument(int index) { return persistent[index].argument; }

        protected void InvokePersistent(object value, bool hasValue)
        {
            foreach (PersistentCall p in persistent.ToArray())
                Engine.Call((Component)p.target, p.method, p.argument ?? value, hasValue || p.argument != null);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    // A control's event that hands on its new value (a slider's value, an input field's text).
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 value) { InvokePersistent(value, true); }
    }
}
