// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The state of an animator layer. The stand-in plays no animations, so the state matches no
    /// name and has no length.
    /// </summary>
    public struct AnimatorStateInfo
    {
        public float length
        {
            get { return 0f; }
        }

        public bool IsName(string name)
        {
            return false;
        }
    }

    /// <summary>
    /// Keeps bool, float, int and trigger parameters as they are set; no states, transitions or
    /// clips. A trigger stays set, as nothing consumes it. Parameters are
    /// runtime state: an Instantiate copy starts with none.
    /// Animation events are clip data (an Instantiate copy keeps them): each follows a trigger, or
    /// the state that plays at once, and calls its function by name on the object once its time
    /// has passed; setting another trigger leaves that state, so its pending events never fire.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        class ClipEvent
        {
            public string trigger;
            public string function;
            public float time;
        }

        [SerializeField] private List<ClipEvent> clipEvents = new List<ClipEvent>();

        [NonSerialized] private List<(ClipEvent clipEvent, float start)> pendingEvents = new List<(ClipEvent, float)>();
        [NonSerialized] private bool entered;

        [NonSerialized] private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] private Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] private HashSet<string> triggersSet = new HashSet<string>();
        [NonSerialized] private Dictionary<string, int> triggerCounts = new Dictionary<string, int>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        /// <summary>The bool last set; for a trigger name, whether the trigger is set.</summary>
        public bool GetBool(string name)
        {
            bool value;
            if (bools.TryGetValue(name, out value))
            {
                return value;
            }
            return triggersSet.Contains(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public void SetTrigger(string name)
        {
            triggersSet.Add(name);
            int count;
            triggerCounts.TryGetValue(name, out count);
            triggerCounts[name] = count + 1;
            Play(name);
        }

        // Stand-in only: an animation event of the clip that follows trigger (null: the state that plays at
        // once), calling function by name time seconds after it starts.
        public void AddEvent(string trigger, string function, float time)
        {
            clipEvents.Add(new ClipEvent { trigger = trigger ?? "", function = function, time = time });
        }

        void Play(string trigger)
        {
            entered = true;
            pendingEvents.Clear();
            foreach (ClipEvent clipEvent in clipEvents)
                if (clipEvent.trigger == trigger)
                    pendingEvents.Add((clipEvent, Time.time));
        }

        /// <summary>
        /// Called by the stand-in's loop after Update: fires the events whose time has passed.
        /// </summary>
        internal void FireEvents()
        {
            if (!entered)
                Play("");
            foreach (var pending in pendingEvents.ToArray())
                if (Time.time - pending.start >= pending.clipEvent.time && pendingEvents.Remove(pending))
                    gameObject.SendMessage(pending.clipEvent.function);
        }

        // Stand-in only: how many times SetTrigger(name) was called, so tests can see an animation was asked for.
        public int GetTriggerCount(string name)
        {
            int count;
            return triggerCounts.TryGetValue(name, out count) ? count : 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }
    }
}
