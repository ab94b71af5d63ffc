using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hidden spot's marker on the map. It shows only while the sonar is on and the spot lies within
/// the sonar's sight.
/// </summary>
public class map_hidden : SimplePool_element<data_hidden_element>
{
    public Image img_icon;

    public override void Instantiate()
    {
        transform.localPosition = Data.position;
    }

    void LateUpdate()
    {
        if (!player.isLoaded) return;

        // Re-checked each frame because the ship moves toward or away from the spot.
        img_icon.enabled = game.ins.sonar.isActive && player.ins.hidden.Get_isInSight(Data);
    }
}
