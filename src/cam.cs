using UnityEngine;

/// <summary>
/// Camera rig. Keeps the view mode, shows the map camera only in map mode, hides the world outside
/// main and preview, and lifts the view while the banner is shown.
/// </summary>
public class cam : MonoBehaviour
{
    // singleton.
    public static cam ins;

    /// <summary>
    /// normal is the same mode as main; preview is a skin preview over the main view.
    /// </summary>
    public enum mode
    {
        main,
        map,
        cutscene,
        screensaver_uiOnly,
        screensaver_hideAll,
        preview,
        normal = main,
    }

    public cam_game game;
    public cam_map map;

    // The UI canvas group; only hide-all mode fades it out.
    public CanvasGroup canvas_ui;

    // Shift of the whole rig while the banner covers the bottom of the screen.
    public Vector3 admob_offset = new Vector3(0f, -0.5f, 0f);

    public mode mode_now { get; private set; }

    private Vector3 pos_base;

    void Awake()
    {
        if (ins == null) { ins = this; }
        else { Destroy(this); }

        pos_base = transform.localPosition;
        // The game starts in main mode, where the map camera is off.
        map.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes all UI, so panels that follow the mode (map panel, frame rate) change at once.
    /// </summary>
    public void Set_Mod(mode mode)
    {
        mode_now = mode;
        Apply_Mod();

        Refresher.UI.Invoke();
    }

    void Apply_Mod()
    {
        map.gameObject.SetActive(mode_now == mode.map);
        // The cutscene brings its own camera, and the screensavers hide the world.
        game.Set_Visible(mode_now == mode.main || mode_now == mode.preview);
        canvas_ui.alpha = (mode_now == mode.screensaver_hideAll ? 0f : 1f);
    }

    public void Set_Admob(bool isShown)
    {
        transform.localPosition = pos_base + (isShown ? admob_offset : Vector3.zero);
    }
}
