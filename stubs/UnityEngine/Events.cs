// Stand-in for UnityEngine.Events: UnityEvent with persistent calls (as the inspector stores them)
// and runtime listeners. AddPersistentListener is a host call that scenes and tests use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;

        /// <summary>Runs the named public method of target, with the argument when it takes one.</summary>
        internal void Invoke()
        {
            if (target == null) return;
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == methodName && m.GetParameters().Length <= 1)
                .OrderBy(m => m.GetParameters().Length == (argument == null ? 0 : 1) ? 0 : 1).FirstOrDefault()
                ?? throw new MissingMethodException(target.GetType().Name, methodName);
            var parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null : new[] { Argument(argument, parameters[0].ParameterType) };
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static object Argument(object value, Type type)
        {
            if (value == null) return type == typeof(string) ? "" : type.IsValueType ? Activator.CreateInstance(type) : null;
            return type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> m_Calls = new List<PersistentCall>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        /// <summary>Counts only the calls set as the inspector would.</summary>
        public int GetPersistentEventCount() => m_Calls.Count;

        /// <summary>Host call: a call as the inspector stores it.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            m_Calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        /// <summary>The persistent calls first, then the runtime listeners.</summary>
        public void Invoke()
        {
            foreach (var call in m_Calls.ToArray()) call.Invoke();
            foreach (var listener in listeners.ToArray()) listener();
        }
    }
}
