/*
 * Forwards UI pointer presses to the game. isTouching pairs each down with exactly one up, so
 * extra downs before a release and extra ups after it are not forwarded.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class game_input_touch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool isTouching = false;

    // Functions and Methods
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!player.isLoaded)
            return;

        // Ids 2 and above are ignored. Touch ids 0 and 1 and the negative ids Unity assigns to
        // mouse buttons pass through.
        if (eventData.pointerId >= 2)
            return;

        if (!isTouching)
        {
            isTouching = true;

            // With a bottom tab page open, the press only closes the tabs; on release PointerUp is
            // still forwarded because isTouching was set.
            if (ui.ins.tab_bottom.page_opened >= 0)
            {
                ui.ins.tab_bottom.Close_All();
            }
            else
            {
                if (cam.ins.mode_now != cam.mode.main)
                    cam.ins.Set_Mod(cam.mode.main);

                game.ins.PointerDown();
            }
        }

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!player.isLoaded)
            return;

        if (eventData.pointerId >= 2)
            return;

        if (isTouching)
        {
            isTouching = false;

            if (cam.ins.mode_now != cam.mode.main)
                cam.ins.Set_Mod(cam.mode.main);

            game.ins.PointerUp();
        }
    }

}
