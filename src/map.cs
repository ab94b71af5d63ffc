/*
 * Singleton for the map screen. On Start it spawns pooled markers for all data places, spawns
 * hidden markers when Refresh_Hidden is called, and holds a normal or portal state whose changes
 * redraw the UI.
 */
using UnityEngine;

public class map : MonoBehaviour
{
    public enum State
    {
        normal,
        portal
    }

    public static map ins;
    private State _state = State.normal;

    public GameObject prefab_map_place;
    public GameObject prefab_map_hidden;

    public Transform parent_place;
    public Transform parent_hidden;

    private SimplePool<data_place_element> pool_place;
    private SimplePool<data_hidden_element> pool_hidden;

    private void Awake()
    {
        if (ins == null)
            ins = this;
        else
            Destroy(this);

        // The pools are created in Awake so they already exist when Start and Refresh_Hidden fill
        // them.
        pool_place = new SimplePool<data_place_element>(prefab_map_place, parent_place);
        pool_hidden = new SimplePool<data_hidden_element>(prefab_map_hidden, parent_hidden);
    }

    private void Start()
    {
        pool_place.Use_withList(data.ins.place.list);
    }

    public void Refresh_Hidden()
    {
        pool_hidden.Use_withList(player.ins.hidden.elements);
    }

    public State state
    {
        get { return _state; }
        set
        {
            // Assigning the current value does nothing, so repeated sets don't refire the UI
            // refresh.
            if (value != _state)
            {
                _state = value;

                Refresher.UI.Invoke();
            }
        }
    }
}
