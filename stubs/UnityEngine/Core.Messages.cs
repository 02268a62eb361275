// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Finds a message method by name on the most-derived declaration (private ones on base classes included) and
    /// calls it; exceptions are logged, as the engine does, and do not reach the caller.
    /// </summary>
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found))
                return found;
            found = Array.Empty<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                List<MethodInfo> methods = new List<MethodInfo>();
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        methods.Add(m);
                if (methods.Count > 0)
                {
                    found = methods.ToArray();
                    break;
                }
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static bool Has(Type type, string name)
        {
            return Find(type, name).Length > 0;
        }

        static MethodInfo Pick(MethodInfo[] methods, object value)
        {
            MethodInfo withoutParameter = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 1)
                {
                    Type p = parameters[0].ParameterType;
                    if (value == null ? !p.IsValueType : p.IsInstanceOfType(value))
                        return m;
                }
                else
                    withoutParameter = m;
            }
            return withoutParameter;
        }

        /// <summary>
        /// Calls the message; an IEnumerator result is started as a coroutine. Returns whether a receiver existed.
        /// </summary>
        internal static bool Send(MonoBehaviour target, string name, object value = null)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0)
                return false;
            if (!target.gameObject.activeInHierarchy)
                return true;
            MethodInfo method = Pick(methods, value);
            if (method == null)
                return false;
            object result = Invoke(target, method, value);
            if (result is IEnumerator routine)
                target.StartCoroutine(routine);
            return true;
        }

        /// <summary>
        /// A lifecycle message (Awake, Start, Update...): the stand-in has already checked the object's state.
        /// </summary>
        internal static void Lifecycle(MonoBehaviour target, string name)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0)
                return;
            MethodInfo method = Array.Find(methods, m => m.GetParameters().Length == 0);
            if (method == null)
                return;
            object result = Invoke(target, method, null);
            if (result is IEnumerator routine && target.gameObject.activeInHierarchy)
                target.StartCoroutine(routine);
        }

        static object Invoke(MonoBehaviour target, MethodInfo method, object value)
        {
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
