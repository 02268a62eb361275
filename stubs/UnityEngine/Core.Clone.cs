// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate: a deep copy of a GameObject hierarchy. Each component is a new instance of its type (field
    /// initialisers run) with its serialized fields copied: public or [SerializeField], not [NonSerialized], not
    /// static or readonly. Arrays, lists and [Serializable] class values are copied deep; references to objects
    /// inside the copied hierarchy point to their copies, other Object references stay shared.
    /// </summary>
    internal static class Clone
    {
        /// <summary>
        /// Nested serialized values stop at seven levels here: past that depth a copied value
        /// becomes null and defaults are no longer filled in. Unity's serialization depth limit is
        /// ten.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject root = CloneObject(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var pair in pairs)
            {
                CopyFields(pair.from, pair.to, map, 0);
                FillSerializedDefaults(pair.to);
            }

            Transform rootTransform = root.transform;
            if (parent != null)
                rootTransform.SetParent(parent, worldPositionStays);
            if (position.HasValue)
                rootTransform.position = position.Value;
            if (rotation.HasValue)
                rootTransform.rotation = rotation.Value;

            if (!root.isAsset)
                StandIn.ClonesAdded(pairs.Select(p => p.to).Where(c => !(c is Transform)).ToList());
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.layer = source.layer;
            clone.tag = source.tag;
            if (!source.activeSelf)
                clone.SetActiveSilently(false);
            map[source] = clone;
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (copy is Transform t)
                    clone.SetTransform(t);
                else
                    clone.AttachComponent(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            if (parent != null)
                clone.transform.AttachTo(parent);
            foreach (Transform child in source.transform.children)
                if (!child.gameObject.destroyed)
                    CloneObject(child.gameObject, clone.transform, map, pairs);
            return clone;
        }

        static Object CloneAsset(Object original)
        {
            // An asset such as an AudioClip or mixer is copied field by field and shallowly,
            // private and non-serialized fields included, and no constructor or field initialiser
            // runs. Unity instead copies only serialized data into the new asset.
            Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            foreach (FieldInfo f in AllFields(original.GetType()))
                f.SetValue(copy, f.GetValue(original));
            copy.destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // ---- Serialized fields ----

        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            fields = AllFields(type)
                .Where(f => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    && IsSerializableType(f.FieldType))
                .ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (IsList(t))
                return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray || IsList(t) || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t))
                return false;
            if (typeof(Delegate).IsAssignableFrom(t) || t == typeof(object))
                return false;
            if (t.IsValueType && t.Namespace == "UnityEngine")
                return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsPlain(Type t)
        {
            if (plainCache.TryGetValue(t, out bool plain))
                return plain;
            plainCache[t] = true;
            plain = t.IsPrimitive || t.IsEnum || t == typeof(string)
                || t.IsValueType && AllFields(t).All(f => f.IsStatic || IsPlain(f.FieldType));
            plainCache[t] = plain;
            return plain;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (IsPlain(t))
                return value;
            if (depth >= MaxDepth)
                return null;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (!IsSerializableElement(t))
                return value;
            object result = t.IsValueType ? value : New(t);
            if (t.IsValueType)
            {
                result = RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in AllFields(t).Where(f => !f.IsStatic))
                    f.SetValue(result, f.GetValue(value));
            }
            CopyFields(value, result, map, depth + 1);
            return result;
        }

        static object New(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>
        /// What the engine hands a new component: serialized strings, arrays, lists and [Serializable] class values
        /// that are null become empty ones.
        /// </summary>
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            if (depth >= MaxDepth)
                return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsPrimitive || t.IsEnum || t.IsValueType || typeof(Object).IsAssignableFrom(t))
                    continue;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string))
                        value = "";
                    else if (t.IsArray)
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t))
                        value = Activator.CreateInstance(t);
                    else if (!t.IsAbstract && !t.IsValueType)
                        value = New(t);
                    else
                        continue;
                    f.SetValue(target, value);
                }
                if (value is IList items)
                {
                    foreach (object item in items)
                        if (item != null && !(item is Object) && !IsPlain(item.GetType()))
                            FillSerializedDefaults(item, depth + 1);
                }
                else if (!(value is string) && !t.IsValueType)
                    FillSerializedDefaults(value, depth + 1);
            }
        }
    }
}
