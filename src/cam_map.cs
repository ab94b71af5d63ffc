using UnityEngine;

/// <summary>
/// The map camera. It opens centred on the ship, is dragged sideways, and is held inside the
/// backgrounds that are visible in the current dimension.
/// </summary>
public class cam_map : MonoBehaviour
{
    public Camera myCamera;

    // World units moved per screen pixel dragged.
    public float drag_speed = 0.02f;

    private float x_min, x_max;
    private bool isDragging;
    private Vector3 pos_drag_last;

    public bool isMin { get { return transform.position.x <= x_min; } }
    public bool isMax { get { return transform.position.x >= x_max; } }

    void Awake()
    {
        Refresher.UI.AddListener(Refresh_UI);
    }

    /// <summary>
    /// Entering map mode turns this object on, so the view starts over the ship each time.
    /// </summary>
    void OnEnable()
    {
        if (!player.isLoaded) return;

        Refresh_UI();
        map_player[] ships = map.ins.GetComponentsInChildren<map_player>(true);
        if (ships.Length > 0) Set_X(ships[0].transform.position.x);
    }

    /// <summary>
    /// Reading visible also shows or hides each background. The limits keep the view's edges on the
    /// visible backgrounds; if they are narrower than the view, the view sits on their centre.
    /// </summary>
    void Refresh_UI()
    {
        if (!gameObject.activeInHierarchy) return;

        float min = float.MaxValue, max = float.MinValue;
        foreach (map_background background in map.ins.GetComponentsInChildren<map_background>(true))
        {
            if (!background.visible) continue;
            foreach (float pos in background.poses)
            {
                min = Mathf.Min(min, pos);
                max = Mathf.Max(max, pos);
            }
        }
        if (min > max) { min = max = transform.position.x; }

        // Half the width the camera sees on the map's plane.
        float distance = Mathf.Abs(map.ins.transform.position.z - transform.position.z);
        float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        float half_width = Mathf.Tan(myCamera.fieldOfView * 0.5f * Mathf.Deg2Rad) * distance * aspect;
        x_min = min + half_width;
        x_max = max - half_width;
        if (x_min > x_max) { x_min = x_max = (min + max) / 2f; }

        Set_X(transform.position.x);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isDragging = true;
            pos_drag_last = Input.mousePosition;
        }
        else if (isDragging && Input.GetMouseButton(0))
        {
            // Dragging right moves the view left, so the map follows the finger.
            Vector3 pos_now = Input.mousePosition;
            Set_X(transform.position.x - (pos_now.x - pos_drag_last.x) * drag_speed);
            pos_drag_last = pos_now;
        }
        else
        {
            isDragging = false;
        }
    }

    void Set_X(float x)
    {
        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(x, x_min, x_max);
        transform.position = pos;
    }
}
