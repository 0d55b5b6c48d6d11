// Stand-in for Unity's UnityEngine.EventSystems: EventTrigger (a list of pointer-event entries and
// their callbacks), EventTriggerType and BaseEventData. There is no event system: the engine
// driver's pointer enter and exit run the entries of the matching event type.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1
    }

    // What a pointer event passes to the entries' callbacks.
    public class BaseEventData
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
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { return m_Delegates ?? (m_Delegates = new List<Entry>()); }
        }
    }
}
