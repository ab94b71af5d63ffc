/*
 * Harbor place holding the skins whose place property maps back to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class data_place_element_harbor : data_place_element
{
    public List<data_skin_element> skin;
}
