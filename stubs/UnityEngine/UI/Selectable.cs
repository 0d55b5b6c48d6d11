// Stand-in for Unity's UnityEngine.UI.Selectable, Button, Toggle and ToggleGroup: the controls'
// state and events. A player's click reaches them through the engine driver.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_IsOn && InActiveGroup())
                {
                    m_Group.NotifyToggleOn(this);
                }
            }
        }

        bool InActiveGroup()
        {
            return m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled;
        }

        // As Unity: in an active group, going on turns the others off, and the last toggle on
        // stays on unless the group allows switching off (its onValueChanged still reports it).
        void Set(bool value)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (InActiveGroup() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(m_IsOn);
        }
    }

    // The group's members are the active, enabled toggles that name it as their group.
    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        Toggle[] Members()
        {
            return Array.FindAll(FindObjectsOfType<Toggle>(), t => t.group == this && t.isActiveAndEnabled);
        }

        public bool AnyTogglesOn()
        {
            return Array.Exists(Members(), t => t.isOn);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Members())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }
    }
}
