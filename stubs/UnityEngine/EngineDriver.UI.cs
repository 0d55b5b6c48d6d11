// Engine driver (the host's side of the Unity stand-in), UI part: a player's typing into an InputField.
namespace UnityEngine
{
    public static partial class EngineDriver
    {
        // Types `text` char by char at the end of the field, as a player at the keyboard: the field
        // takes focus, each char goes through onValidateInput with the current text and position,
        // and every char kept raises onValueChanged with the new text. A field that is not active
        // and interactable takes nothing.
        public static void Type(UnityEngine.UI.InputField field, string text)
        {
            if (!field.isActiveAndEnabled || !field.interactable)
            {
                return;
            }
            field.ActivateInputField();
            foreach (char c in text)
            {
                if (field.AddChar(c))
                {
                    field.onValueChanged.Invoke(field.text);
                }
            }
        }
    }
}
