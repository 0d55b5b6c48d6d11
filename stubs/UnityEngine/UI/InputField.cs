// Stand-in for Unity's UnityEngine.UI.InputField: a one-line text entry. Setting `text` passes each
// char through onValidateInput (as Unity does) and raises onValueChanged; a player's typing comes
// through the engine driver's Type.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        OnValidateInput m_OnValidateInput;

        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public bool isFocused { get; private set; }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = (value ?? "").Replace("\0", "").Replace("\n", "").Replace("\t", "");
                if (m_Text == value)
                {
                    return;
                }
                if (m_OnValidateInput == null)
                {
                    m_Text = value;
                }
                else
                {
                    m_Text = "";
                    foreach (char c in value)
                    {
                        AddChar(c);
                    }
                }
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public void ActivateInputField()
        {
            isFocused = true;
        }

        // One typed char at the end of the text: kept unless onValidateInput turns it into '\0'.
        internal bool AddChar(char c)
        {
            if (m_OnValidateInput != null)
            {
                c = m_OnValidateInput(m_Text, m_Text.Length, c);
            }
            if (c == '\0')
            {
                return false;
            }
            m_Text += c;
            return true;
        }
    }
}
