using UnityEngine;

/// <summary>
/// Swaps the sea between its cheap and its detailed version.
/// </summary>
public class anim_water : MonoBehaviour
{
    /// <summary>
    /// Saved as an int by the settings, so the order must stay.
    /// </summary>
    public enum Quality
    {
        low,
        high,
    }

    public GameObject water_low;
    public GameObject water_high;

    public void Set_Quality(Quality quality)
    {
        water_low.SetActive(quality == Quality.low);
        water_high.SetActive(quality == Quality.high);
    }
}
