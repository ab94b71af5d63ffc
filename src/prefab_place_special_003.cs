/*
 * Exposes an effect position and the player's place_special_003 entry, and opens that place's
 * tutorial popup from Help.
 */
using UnityEngine;
using UnityEngine.UI;

public class prefab_place_special_003 : MonoBehaviour
{
    public Transform pos_effect;

    public player_place_element myPlace { get { return player.ins.place.dic["place_special_003"]; } }

    public void Help()
    {
        ui.ins.popup.Add_tutorial("tutorial_special_003");
    }
}
