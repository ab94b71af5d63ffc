// Stands in for Candlelight's HyperText: a UI text component; its text may hold style markup (<quad class="x">), kept as written since nothing is drawn here.
using UnityEngine.UI;

namespace Candlelight.UI
{
    public class HyperText : Text
    {
    }
}
