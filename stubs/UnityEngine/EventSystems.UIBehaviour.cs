// Stand-in for the Unity engine, written for this project; not the engine.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Holds no input processing: events are delivered with ExecuteEvents. Only keeps track of
    /// the current (first enabled) event system.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        static EventSystem()
        {
            StandIn.OnReset(ResetStandIn);
        }

        private void OnEnable()
        {
            if (!systems.Contains(this))
            {
                systems.Add(this);
            }
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }

        internal static void ResetStandIn()
        {
            systems.Clear();
        }
    }
}
