// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp,
        PointerClick,
        /// <summary>
        /// Unlike Unity, which has Drag as 5 and more types, Drop, BeginDrag and EndDrag are 5, 6
        /// and 7 here rather than 6, 13 and 14. Entries with these ids are never invoked, because
        /// this stub implements no drop or drag handlers.
        /// </summary>
        Drop,
        BeginDrag,
        EndDrag
    }

    /// <summary>
    /// Receives the pointer events and invokes the callbacks of the entries whose
    /// eventID matches. Reacts only while its GameObject is active in the hierarchy.
    /// </summary>
    public class EventTrigger : MonoBehaviour,
        IPointerEnterHandler,
        IPointerExitHandler,
        IPointerDownHandler,
        IPointerUpHandler,
        IPointerClickHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get
            {
                if (m_Delegates == null)
                {
                    m_Delegates = new List<Entry>();
                }
                return m_Delegates;
            }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            // By index: entries added by a callback are reached in the same pass.
            List<Entry> entries = triggers;
            for (int i = 0; i < entries.Count; i++)
            {
                Entry entry = entries[i];
                if (entry != null && entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerEnter, eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerExit, eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerDown, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerUp, eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerClick, eventData);
        }
    }
}
