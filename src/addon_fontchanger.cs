/*
 * Switches the default HyperText style's font by language: en and kr get nanumgothic, while jp, tw
 * and any other value get arial. numberStyle is never changed here.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class addon_fontchanger : MonoBehaviour
{
    public Font arial;
    public Font nanumgothic;

    public HyperTextStyles defaultStyle;
    public HyperTextStyles numberStyle;
    
    public void set_font(stringFormat.lang_type language_type)
    {
        switch (language_type)
        {
            case stringFormat.lang_type.en:
            case stringFormat.lang_type.kr:
                defaultStyle.Font = nanumgothic;
                break;
            case stringFormat.lang_type.jp:
            case stringFormat.lang_type.tw:
            default:
                defaultStyle.Font = arial;
                break;
        }
    }
}
