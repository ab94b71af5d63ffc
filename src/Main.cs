/*
 * Singleton entry component that starts the app. Start does scene setup and then runs a coroutine.
 * For EU users that coroutine first waits for the consent check, then initializes add-ons,
 * connects the network add-on, initializes the UI and loads the player.
 */
#pragma warning disable RECS0041, RECS0103, RECS0165

using System.Collections;
using UnityEngine;

public class Main : MonoBehaviour
{
    public static Main ins;

    public BuildHelper_Asset BuildOptions;

    private bool ch_check_done = false;

    /// <summary>
    /// The first instance is kept in ins; a later duplicate destroys only this component, not its
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (ins == null)
            ins = this;
        else
            Destroy(this);
    }

    private void Start()
    {
        Debug.Log("main-start");

        // Find Missing Script
        u2tools.showAll(this, gameObject);
        JniSdk.HideObj(gameObject.transform, "/Main/Player_Others");

        StartCoroutine(IE_Start());
    }

    private IEnumerator IE_Start()
    {
        // The coroutine yields on the consent check, so add-on initialization and the connection
        // wait until the user has answered.
        if (addon.ins.eu_gdpr.IsEURegion())
            yield return StartCoroutine(addon.ins.eu_gdpr.IE_Check());

        addon.ins.Initialize();
        addon.ins.www.Connect();
        ui.ins.Initialized();

        player.ins.Load();
    }

    /// <summary>
    /// Shows a one-button notice and then yields one frame at a time until the callback sets the
    /// flag; by then the callback has already set language index 0 and refreshed the UI.
    /// </summary>
    private IEnumerator CH_Check()
    {
        ch_check_done = false;
        ui.ins.warning.Add("warning_china_not_supported",
            "agree",
            string.Empty,
            () =>
            {
                ch_check_done = true;
                addon.ins.setting.Set_Language(0);
                Refresher.UI.Invoke();
            });

        while (!ch_check_done)
            yield return null;
    }
}
