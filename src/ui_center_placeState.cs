/*
 * Shows an icon for the field place where the ship is stopped. A place ranked below the character
 * with its charge ready gets the charge-fish icon, and a place at the character's rank gets the
 * boss icon. Refresh_UI recomputes the icon and hides it when neither applies, while Refresh_Sec
 * can only turn the charge icon on between refreshes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_center_placeState : MonoBehaviour
{
    public Image img_placeState;

    void Awake()
    {
        Refresher.UI.AddListener(Refresh_UI);
    }

    public void Refresh_UI()
    {
        Sprite _sprite=null;

        if(player.ins.ship.moving == false
            && player.ins.ship.place != null
            && player.ins.ship.place.type == data_place.Type.field
        )
        {
            // With charge ready but rank equal, the boss branch still applies. A lower-ranked
            // place without charge ready shows nothing.
            if(player.ins.place.Get_dic(player.ins.ship.place).charge_isReady
                   && player.ins.ship.place.rank < player.ins.character.rank)
            {
                _sprite = data.ins.sprite.dic["map_charge_fish"];
            }
            else if(player.ins.ship.place.rank == player.ins.character.rank)
            {
                _sprite = data.ins.sprite.dic["map_boss"];
            }
        }


        img_placeState.gameObject.SetActive(_sprite!=null);
        img_placeState.sprite = _sprite;
    }

    public void Refresh_Sec()
    {
        // Runs only while the image is hidden, so it never replaces a shown boss icon.
        if(player.ins.ship.moving == false
            && ! img_placeState.gameObject.activeSelf
            && player.ins.ship.place != null
            && player.ins.ship.place.type == data_place.Type.field
            && player.ins.ship.place.rank < player.ins.character.rank
            && player.ins.place.Get_dic(player.ins.ship.place).charge_isReady)
        {
            img_placeState.gameObject.SetActive(true);
            img_placeState.sprite = data.ins.sprite.dic["map_charge_fish"];
        }
    }
}
