/// <summary>
/// Craft for a special place: each crafted level adds mult to the place's multiplier.
/// </summary>
[System.Serializable]
public class data_craft_element_special : data_craft_element
{
    public float mult;
}
