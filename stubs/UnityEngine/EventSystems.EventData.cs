// Stand-in for the Unity engine, written for this project; not the engine.

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The event system may be null (tests deliver events without one).
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>
    /// A pointer (mouse or touch) event: a data holder filled by whoever raises the event.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            button = InputButton.Left;
        }

        public InputButton button { get; set; }
    }
}
