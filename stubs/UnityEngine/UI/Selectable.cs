// Stands in for Unity's UnityEngine.UI.Selectable: the interactable flag, which CanvasGroups above it can overrule.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        // The selected UI element (Unity keeps it on the EventSystem).
        internal static Selectable selected;

        public virtual void Select() { if (Usable()) selected = this; }

        // Unity's rule: usable while active, enabled, interactable, and no CanvasGroup above says otherwise.
        protected bool Usable()
        {
            if (!interactable || !enabled || !gameObject.activeInHierarchy) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }
    }
}
