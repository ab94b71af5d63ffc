// Stands in for Unity's UnityEngine.UI.InputField: holds the typed text and whether it has focus.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        string m_Text = "";
        public bool isFocused { get; private set; }

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        // Focus needs the field to be the selected one, as in Unity.
        public void ActivateInputField() { if (Usable() && selected == this) isFocused = true; }
    }
}
