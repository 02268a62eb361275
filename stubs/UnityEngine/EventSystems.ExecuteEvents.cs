// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Delivers an event to the handler components of a GameObject, as the input module would.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        private static readonly EventFunction<IPointerEnterHandler> s_PointerEnterHandler =
            (handler, data) => handler.OnPointerEnter(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IPointerExitHandler> s_PointerExitHandler =
            (handler, data) => handler.OnPointerExit(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IPointerDownHandler> s_PointerDownHandler =
            (handler, data) => handler.OnPointerDown(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IPointerUpHandler> s_PointerUpHandler =
            (handler, data) => handler.OnPointerUp(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler =
            (handler, data) => handler.OnPointerClick(ValidateEventData<PointerEventData>(data));

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler
        {
            get { return s_PointerEnterHandler; }
        }

        public static EventFunction<IPointerExitHandler> pointerExitHandler
        {
            get { return s_PointerExitHandler; }
        }

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return s_PointerDownHandler; }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return s_PointerUpHandler; }
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return s_PointerClickHandler; }
        }

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            T result = data as T;
            if (result == null)
            {
                throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}",
                    data == null ? "null" : data.GetType().Name, typeof(T).Name));
            }
            return result;
        }

        /// <summary>
        /// Calls the functor on every component of the target that implements T (Behaviours only
        /// when active and enabled). Nothing happens on an inactive target. Returns whether any
        /// component handled the event. An exception thrown by a handler is logged (Debug.LogException)
        /// and the other handlers still run.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            List<T> handlers = GetHandlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        private static List<T> GetHandlers<T>(GameObject target) where T : IEventSystemHandler
        {
            List<T> handlers = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return handlers;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component == null || !(component is T))
                {
                    continue;
                }
                if (component is Behaviour behaviour && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                handlers.Add((T)(object)component);
            }
            return handlers;
        }
    }
}
