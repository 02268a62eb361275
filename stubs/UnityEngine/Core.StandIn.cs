// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own loop and bookkeeping: the live objects, the lifecycle messages (Awake, OnEnable, Start,
    /// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines, deferred destruction and scene loads.
    /// Its public members are the host's and the tests' levers; none of them exists in the engine.
    /// </summary>
    public static class StandIn
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly Dictionary<Type, (int version, List<Component> list)> liveCache = new Dictionary<Type, (int, List<Component>)>();
        static readonly List<string> errors = new List<string>();
        static int version;
        static int deferDepth;
        static int assetDepth;
        static float fixedAccumulator;

        // Stand-in only: errors and exceptions logged by the engine since the last Reset (for the host and tests).
        public static IReadOnlyList<string> Errors
        {
            get { return errors; }
        }

        internal static void RecordError(string message)
        {
            errors.Add(message);
        }

        internal static bool BuildingAsset
        {
            get { return assetDepth > 0; }
        }

        // ---- Levers ----

        // Stand-in only: runs one frame of dt real seconds (game time advances by dt * Time.timeScale).
        public static void Frame(float dt = 0.02f)
        {
            Time.frameCount++;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            float delta = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time.deltaTime = delta;
            Time.time += delta;

            RunStarts();

            fixedAccumulator += delta;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // Time.time keeps this frame's value while FixedUpdate runs here, unlike Unity,
                // where Time.time read inside FixedUpdate returns Time.fixedTime.
                CallOnAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.deltaTime = delta;
            }

            CallOnAll("Update");
            foreach (Component c in components.ToArray())
                if (c is Animator animator && c.awoken && !c.destroyed && animator.isActiveAndEnabled)
                    animator.FireEvents();
            TickCoroutines();
            CallOnAll("LateUpdate");
            EndOfFrame();
        }

        // Stand-in only: runs frames until the given real seconds have passed.
        public static void Run(float seconds, float dt = 0.02f)
        {
            float end = Time.unscaledTime + seconds - dt * 0.5f;
            while (Time.unscaledTime < end)
                Frame(dt);
        }

        // Stand-in only: runs frames until the condition holds (checked before each frame) or maxSeconds have passed.
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float dt = 0.02f)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end)
                    return false;
                Frame(dt);
            }
            return true;
        }

        // Stand-in only: builds objects as a scene load does: Awake and OnEnable run once the whole build is done.
        public static void Build(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
                AwakePending();
        }

        // Stand-in only: builds a prefab asset: never awake, never updated, never found; Instantiate makes live copies.
        public static GameObject Prefab(Func<GameObject> build)
        {
            GameObject root = null;
            assetDepth++;
            deferDepth++;
            try
            {
                root = build();
            }
            finally
            {
                assetDepth--;
                deferDepth--;
            }
            if (root != null)
                MarkAsset(root);
            if (deferDepth == 0)
                AwakePending();
            return root;
        }

        // Stand-in only: forgets every object, scene, timer and input state; scene builders stay registered.
        public static void Reset()
        {
            // Objects are only flagged as destroyed here, with no OnDisable or OnDestroy and with
            // coroutines dropped, unlike a scene unload in Unity, which sends OnDisable and
            // OnDestroy to the unloaded components.
            foreach (GameObject go in objects)
                MarkDestroyed(go);
            objects.Clear();
            components.Clear();
            destroyQueue.Clear();
            pendingAwake.Clear();
            liveCache.Clear();
            errors.Clear();
            version++;
            deferDepth = 0;
            assetDepth = 0;
            fixedAccumulator = 0;
            Time.ResetStandIn();
            Input.ResetStandIn();
            SceneManagement.SceneManager.ResetStandIn();
            Physics2D.ResetStandIn();
            Resources.ResetStandIn();
            Screen.ResetStandIn();
            RenderSettings.ResetStandIn();
            QualitySettings.ResetStandIn();
            Gizmos.ResetStandIn();
            Application.ResetStandIn();
            foreach (Action reset in resets)
                reset();
        }

        static readonly List<Action> resets = new List<Action>();

        internal static void OnReset(Action reset)
        {
            resets.Add(reset);
        }

        // ---- Registry ----

        internal static void Register(GameObject go)
        {
            if (!go.isAsset)
            {
                objects.Add(go);
                version++;
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isAsset)
                    yield return go;
        }

        /// <summary>
        /// Every component of type T on a live GameObject that is active in the hierarchy, in creation order.
        /// </summary>
        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (Component c in LiveOfType(typeof(T)))
                if (!c.destroyed && c.owner.activeInHierarchy)
                    yield return (T)c;
        }

        static List<Component> LiveOfType(Type type)
        {
            if (liveCache.TryGetValue(type, out var cached) && cached.version == version)
                return cached.list;
            List<Component> list = new List<Component>();
            foreach (GameObject go in objects)
                if (!go.destroyed && !go.isAsset)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c) && !c.destroyed)
                            list.Add(c);
            liveCache[type] = (version, list);
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) && !type.IsInterface)
                return Enumerable.Empty<Object>();
            return LiveOfType(type).Where(c => !c.destroyed && c.owner.activeInHierarchy).ToArray();
        }

        internal static void MarkAsset(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                go.isAsset = true;
                pendingAwake.RemoveAll(c => c.owner == go);
                if (objects.Remove(go))
                    version++;
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject go in Subtree(child.gameObject))
                    yield return go;
        }

        // ---- Lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            version++;
            if (c.owner.isAsset)
                return;
            components.Add(c);
            if (deferDepth > 0)
                pendingAwake.Add(c);
            else if (c.owner.activeInHierarchy)
                Activate(c);
        }

        /// <summary>
        /// Components of cloned objects: registered and awoken together, parents first, once the copy is complete.
        /// </summary>
        internal static void ClonesAdded(List<Component> added)
        {
            version++;
            components.AddRange(added);
            if (deferDepth > 0)
                pendingAwake.AddRange(added);
            else
                foreach (Component c in added)
                    if (!c.destroyed && c.owner.activeInHierarchy)
                        Activate(c);
        }

        static void AwakePending()
        {
            Component[] pending = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (Component c in pending)
                if (!c.destroyed && !c.owner.isAsset && c.owner.activeInHierarchy)
                    Activate(c);
        }

        /// <summary>
        /// Awake (once) and OnEnable (when enabled) for a component whose object is active in the hierarchy.
        /// </summary>
        static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour mb)
                    Messages.Lifecycle(mb, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.enabledCalled && !c.destroyed && c.owner.activeInHierarchy)
            {
                c.enabledCalled = true;
                if (c is MonoBehaviour mb)
                    Messages.Lifecycle(mb, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                if (c is MonoBehaviour mb)
                    Messages.Lifecycle(mb, "OnDisable");
            }
            if (c is MonoBehaviour host)
                foreach (Coroutine routine in host.coroutines.ToArray())
                    routine.Stop();
        }

        internal static void HierarchyActiveChanged(GameObject root, bool active)
        {
            if (root.isAsset || deferDepth > 0)
                return;
            foreach (GameObject go in ActiveSubtree(root).ToArray())
                foreach (Component c in go.components.ToArray())
                {
                    if (c.destroyed)
                        continue;
                    if (active && go.activeInHierarchy)
                        Activate(c);
                    else if (!active)
                        Deactivate(c);
                }
        }

        static IEnumerable<GameObject> ActiveSubtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    foreach (GameObject go in ActiveSubtree(child.gameObject))
                        yield return go;
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.owner == null || b.owner.isAsset || !b.awoken || !b.owner.activeInHierarchy)
                return;
            if (b.enabled)
                Activate(b);
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                if (b is MonoBehaviour mb)
                    Messages.Lifecycle(mb, "OnDisable");
            }
        }

        static bool Runs(Component c)
        {
            return !c.destroyed && c.awoken && c is MonoBehaviour mb && mb.enabled && c.owner.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (Component c in components.ToArray())
            {
                if (c.started || !Runs(c))
                    continue;
                c.started = true;
                Messages.Lifecycle((MonoBehaviour)c, "Start");
            }
        }

        static void CallOnAll(string message)
        {
            foreach (Component c in components.ToArray())
                if (c.started && Runs(c) && Messages.Has(c.GetType(), message))
                    Messages.Lifecycle((MonoBehaviour)c, message);
        }

        static void TickCoroutines()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.coroutines.Count > 0 && !c.destroyed)
                    foreach (Coroutine routine in mb.coroutines.ToArray())
                        routine.Tick();
        }

        // ---- Destruction ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target is GameObject go && go.isAsset || target is Component c && c.owner != null && c.owner.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted: " + target.name);
                return;
            }
            destroyQueue.Add((target, Time.time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed)
                return;
            switch (target)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy a Transform component; destroy its GameObject instead.");
                    break;
                case Component c:
                    Deactivate(c);
                    if (c.awoken && c is MonoBehaviour mb)
                        Messages.Lifecycle(mb, "OnDestroy");
                    c.destroyed = true;
                    c.owner.components.Remove(c);
                    version++;
                    break;
                default:
                    target.destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> subtree = Subtree(root).ToList();
            if (root.activeInHierarchy)
                foreach (GameObject go in subtree)
                    foreach (Component c in go.components.ToArray())
                        Deactivate(c);
            foreach (GameObject go in subtree)
                foreach (Component c in go.components.ToArray())
                    if (c.awoken && !c.destroyed && c is MonoBehaviour mb)
                        Messages.Lifecycle(mb, "OnDestroy");
            Transform parent = root.transform.parent;
            if (parent != null)
                parent.children.Remove(root.transform);
            foreach (GameObject go in subtree)
                MarkDestroyed(go);
            version++;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                    mb.coroutines.Clear();
            }
        }

        static void EndOfFrame()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<(Object target, float time)> due = destroyQueue.Where(d => d.time <= Time.time).ToList();
                if (due.Count == 0)
                    break;
                destroyQueue.RemoveAll(d => d.time <= Time.time);
                foreach (var d in due)
                    DestroyNow(d.target);
            }
            SceneManagement.SceneManager.ProcessPending();
            objects.RemoveAll(go => go.destroyed);
            components.RemoveAll(c => c.destroyed);
        }
    }
}
