/*
 * Tells the character that the front side is showing while this object is enabled, and the back
 * side when it is disabled.
 */
using UnityEngine;

public class anim_character_body : MonoBehaviour
{
    public anim_character my_Anim;

    void OnEnable()
    {
        if (my_Anim != null) my_Anim.Set_Side(true);
    }

    void OnDisable()
    {
        if (my_Anim != null) my_Anim.Set_Side(false);
    }
}
