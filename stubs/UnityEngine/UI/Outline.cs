// Stands in for Unity's UnityEngine.UI.Shadow and Outline: text/image effects, switched on and off; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour { }

    public class Outline : Shadow { }
}
