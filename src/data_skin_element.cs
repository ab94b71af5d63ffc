/*
 * Skin asset carrying its type, rank range, price and optional event. Its icon, prefab and
 * materials are loaded from Resources paths built from type and name on each access. The selling
 * harbor is found by scanning places for a harbor whose skin list contains this skin. The from
 * property builds a localized source label, preferring the event, then a diamond price, then the
 * harbor.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

[System.Serializable]
public class data_skin_element : ScriptableObject
{
    public data_skin.Type type;
    public ObscuredInt rank_min;
    public ObscuredInt rank_max = 2;
    public CurNumPair price;
    public data_events_element events;
    public bool prevent_load;

    public CurNumPair price_upgrade(int rank_now)
    {
        // Works on a new pair so the asset's own price stays unchanged.
        CurNumPair result = new CurNumPair(price.currency, price.num);
        // Doubles per rank, starting at twice the base: a price of 100 gives 200 at rank 0 and 800
        // at rank 2.
        result.num = System.Math.Ceiling(result.num * Mathf.Pow(2f, rank_now + 1));
        return result;
    }

    private data_place_element _place = null;

    public bool prevent_shop;

    public Sprite icon
    {
        get
        {
            return Resources.Load(string.Format("Icon/skin/{0}/{1}", type, name), typeof(Sprite)) as Sprite;
        }
    }

    public GameObject prefab
    {
        get
        {
            return Resources.Load(string.Format("Prefab/skin/{0}/{1}", type, name), typeof(GameObject)) as GameObject;
        }
    }

    public Material material
    {
        get
        {
            // Same path as prefab but requested as a Material; material_sub adds a _sub suffix to
            // it.
            return Resources.Load(string.Format("Prefab/skin/{0}/{1}", type, name), typeof(Material)) as Material;
        }
    }

    public Material material_sub
    {
        get
        {
            return Resources.Load(string.Format("Prefab/skin/{0}/{1}_sub", type, name), typeof(Material)) as Material;
        }
    }

    public data_place_element place
    {
        get
        {
            // A null result is not cached, so a skin with no harbor rescans the place list on
            // every access.
            if(_place == null)
            {
                _place = data.ins.place.list.Where(
                    place => place is data_place_element_harbor && (place as data_place_element_harbor).skin.Contains(this)
                ).FirstOrDefault();
            }

            return _place;
        }
    }

    public string from
    {
        get
        {
            // Placeholder label kept when no source applies.
            string final = "???";
            if(events != null)
            {
                final = stringFormat.get_language(events.name);
            }
            else if(price.currency == data.ins.currecny.diamond)
            {
                final = "<quad class=\"diamond\"> " + stringFormat.get_language("skinfrom_store");
            }
            else if(place != null)
            {
                final = "<quad class=\"map_harbor\"> " + stringFormat.get_language(place.name);
            }

            return stringFormat.get_language("skinfrom", final);
        }
    }

    public string name_withoutPrefix
    {
        get
        {
            return name.Replace(string.Format("skin_{0}_", type.ToString()), string.Empty);
        }
    }
}
