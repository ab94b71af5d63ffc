/*
 * Maps each Escape key press to one step back: it closes the topmost open layer in a fixed
 * priority order, and when nothing is left to close it asks whether to quit.
 */
using UnityEngine;

public class game_input_esc : MonoBehaviour
{
    // Functions and Methods
    private void Update()
    {
        if (!player.isLoaded) return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored completely while a cutscene plays.
            if (cam.ins.mode_now == cam.mode.cutscene)
                return;

            // Priority is warning, then queued popup, open window, non-main camera, open bottom
            // tab, and finally the quit prompt; only the first match acts on each press.
            if (ui.ins.warning.isOpened)
                ui.ins.warning.Close();
            else if (ui.ins.popup.list.Count > 0)
                ui.ins.popup.Next();
            else if (ui.ins.window.isOpening)
                ui.ins.window.Close();
            else if (cam.ins.mode_now != cam.mode.main)
                cam.ins.Set_Mod(cam.mode.main);
            else if (ui.ins.tab_bottom.page_opened >= 0)
                ui.ins.tab_bottom.Close_All();
            else
                ui.ins.warning.Add("warning_closeApp",
                    "close",
                    "cancel",
                    () => Application.Quit()
                    );
        }
    }
}
