// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal int sceneHandle;
        bool active = true;
        Transform transformComponent;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            isAsset = StandIn.BuildingAsset;
            sceneHandle = SceneManagement.SceneManager.HandleForNewObject();
            if (withTransform)
            {
                transformComponent = new Transform();
                AttachComponent(transformComponent);
            }
            StandIn.Register(this);
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// This stub accepts any int, while Unity rejects a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// This stub accepts any string, unlike Unity, which throws when the tag is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !active)
                    return false;
                Transform parent = transformComponent.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
                return;
            bool wasActive = activeInHierarchy;
            active = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
                StandIn.HierarchyActiveChanged(this, isActive);
        }

        // ---- Components ----

        internal void AttachComponent(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        internal void SetTransform(Transform t)
        {
            transformComponent = t;
            AttachComponent(t);
        }

        internal void SetActiveSilently(bool value)
        {
            active = value;
        }

        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = transformComponent;
            replacement.owner = this;
            replacement.CopyFrom(old);
            components[components.IndexOf(old)] = replacement;
            transformComponent = replacement;
            old.destroyed = true;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
                return transform;
            if (componentType == typeof(RectTransform))
            {
                if (!(transform is RectTransform))
                    ReplaceTransform(new RectTransform());
                return transform;
            }
            // RequireComponent and DisallowMultipleComponent are not read here, so no required
            // components are added and duplicates are allowed. Unity honours both attributes.
            Component component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            Clone.FillSerializedDefaults(component);
            StandIn.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (T t in GetComponentsInChildren<T>(includeInactive))
                return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.ActiveForSearch())
                return;
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed)
                    found.Add(t);
            foreach (Transform child in go.transform.children.ToArray())
                CollectInChildren(child.gameObject, includeInactive, found);
        }

        /// <summary>
        /// Prefab assets are never activeInHierarchy; searches inside a prefab go by activeSelf instead.
        /// </summary>
        internal bool ActiveForSearch()
        {
            if (isAsset)
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.active)
                        return false;
                return true;
            }
            return activeInHierarchy;
        }

        // ---- Messages ----

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed)
                    received |= Messages.Send(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }
    }
}
