/*
 * Keeps the sky-end sprite, the camera background and the fog colour in step with three inspector
 * colours, and rebakes a cubemap once enough colour change has built up. Awake pushes the starting
 * colours and subscribes Update_Ambient to Refresher.UI, so it runs both every frame and on each
 * UI refresh. Each run compares the current colours with the last applied copies, adds their
 * absolute RGB difference to diff_Sum and applies only the colours that changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ambient_Controller : MonoBehaviour
{
    public static Ambient_Controller ins;
    public Camera MainCam;

    public CubemapMng cubemapMng;
    public SpriteRenderer skyEnd;

    public Color color_skyEnd;
    public Color color_sky;
    public Color color_ambient;

    /// <summary>
    /// Threshold for the change built up in diff_Sum; once diff_Sum passes it, the next
    /// Update_Ambient call bakes the cubemap and resets the sum to 0.
    /// </summary>
    public float diff_Sum_Max;

    Color color_zero = new Color (0f, 0f, 0f, 0f);
    Color color_skyEnd_lastframe;
    Color color_sky_lastframe;
    float diff_Sum;

	void Awake ()
    {
        // Only the first instance is stored in ins; any later instance still subscribes and
        // updates, but cannot be reached through ins.
        if (ins == null) { ins = this; }

        this.color_skyEnd_lastframe = color_skyEnd;
        this.color_sky_lastframe = color_sky;
        // The configured colours count as seen, so they are set here once.
        skyEnd.color = color_skyEnd;
        this.MainCam.backgroundColor = color_sky;
        RenderSettings.fogColor = color_sky;

        Refresher.UI.AddListener(Update_Ambient);
	}

    void OnDestroy()
    {
        Refresher.UI.RemoveListener(Update_Ambient);
    }

	void Update ()
    {
        Update_Ambient();
	}

    void Update_Ambient()
    {
        // In any camera mode other than normal, preview or cutscene, nothing is applied and colour
        // changes wait; if cam.ins is null, updates always run.
        if (cam.ins != null)
        {
            if (cam.ins.mode_now != cam.mode.normal
             && cam.ins.mode_now != cam.mode.preview
             && cam.ins.mode_now != cam.mode.cutscene)
            {
                return;
            }
        }

        // The check comes before this call's difference is added, so a crossing is baked one call
        // late. Example: diff_Sum_Max 1, and color_sky jumps from black to white: 3 is added
        // (alpha not counted), and the bake happens on the following call.
        if (diff_Sum > diff_Sum_Max)
        {
            this.cubemapMng.BakeCubemap();
            diff_Sum = 0;
        }

        RenderSettings.ambientSkyColor = this.color_ambient;

        // The alpha channel takes part in the comparison with color_zero, so an alpha-only change
        // updates the sprite but adds nothing to diff_Sum.
        var diff = color_skyEnd_lastframe - color_skyEnd;

        if (diff != color_zero)
        {
            this.diff_Sum += Mathf.Abs(diff.r) + Mathf.Abs(diff.g) + Mathf.Abs(diff.b);

            color_skyEnd_lastframe = color_skyEnd;
            skyEnd.color = color_skyEnd;
        }

        diff = color_sky_lastframe - color_sky;

        if (diff != color_zero)
        {
            this.diff_Sum += Mathf.Abs(diff.r) + Mathf.Abs(diff.g) + Mathf.Abs(diff.b);

            this.MainCam.backgroundColor = color_sky;

            color_sky_lastframe = color_sky;
            RenderSettings.fogColor = color_sky;
        }
    }
}
