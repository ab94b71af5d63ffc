using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A place's marker on the map, at the place's map position. It shows only while the place is
/// visible, marks quest targets, and a click sends the ship there, or portals it in portal mode.
/// </summary>
public class map_place : SimplePool_element<data_place_element>
{
    public GameObject Panel;
    public Button button;
    public Image img_icon;
    public GameObject img_quest;

    void Awake()
    {
        Refresher.UI.AddListener(Refresh_UI);
    }

    public override void Instantiate()
    {
        transform.localPosition = (Vector2)Data.position;
        img_icon.sprite = Data.icon;
        // Named after the place, so the marker is found by it in the hierarchy.
        gameObject.name = Data.name;
        Refresh_UI();
    }

    void Refresh_UI()
    {
        if (Data == null || !player.isLoaded) return;

        Panel.SetActive(Data.isVisible);
        button.interactable = Data.isInteractable;
        img_quest.SetActive(player.ins.quest.doing_place.Contains(Data));
    }

    /// <summary>
    /// Leaves portal mode before portalling, so the next click sails again.
    /// </summary>
    public void OnClick()
    {
        if (!Data.isInteractable) return;

        if (map.ins.state == map.State.portal)
        {
            map.ins.state = map.State.normal;
            player.ins.ship.Portal(Data);
        }
        else
        {
            player.ins.ship.SmartMove(Data);
        }
    }
}
