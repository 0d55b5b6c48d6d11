// Stand-in for Unity's UnityEngine.EventSystems: EventTrigger (a list of pointer-event entries and
// their callbacks), EventTriggerType, BaseEventData and PointerEventData. There is no event system:
// the engine driver's pointer calls run the entries of the matching event type.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4
    }

    public class BaseEventData
    {
    }

    // What a pointer event passes to the entries' callbacks.
    public class PointerEventData : BaseEventData
    {
    }

    public class EventTrigger : MonoBehaviour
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

        [SerializeField] List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { return m_Delegates ?? (m_Delegates = new List<Entry>()); }
            set { m_Delegates = value; }
        }
    }
}
