// Stands in for Candlelight's HyperTextStyles: the style asset shared by HyperText components, here only its font.
using UnityEngine;

namespace Candlelight.UI
{
    public class HyperTextStyles : ScriptableObject
    {
        public Font Font;
    }
}
