/*
 * Sets the portal door and its two buttons from the player's dimension state, on enable and on
 * each UI refresh. A locked portal blocks both buttons and darkens the door. An unlocked one
 * enables the buttons and lights the door with its difficulty text only while the door is active.
 * Clicking the portal asks to open a closed door or enters an open one.
 */
using UnityEngine;
using UnityEngine.UI;

public class prefab_place_special_portal:MonoBehaviour
{
    public ui_button button_portal;
    public ui_button button_npc;

    public Animator animator;
    public Text text_difficulty;
    public Text text_max;

    void OnEnable()
    {
        Refresher.UI.AddListener(Refresh_UI);
        this.Refresh_UI();
    }

    void OnDisable()
    {
        Refresher.UI.RemoveListener(Refresh_UI);
    }

    void Refresh_UI()
    {
        // Three states: locked gives blocked buttons and door off; unlocked but inactive gives
        // buttons on and door off; unlocked and active gives buttons on and door on.
        if (player.ins.dimension.portal_unlocked)
        {
            this.unblock_button();
            if (!(player.ins.dimension.dimension_door_active))
            {
                deactivate_door();
            }
            else
            {
                this.activate_door();
            }
        }
        else
        {
            this.block_button();
            deactivate_door();
        }
    }

    private void deactivate_door()
    {
        text_difficulty.gameObject.SetActive(false);
        text_max.gameObject.SetActive(false);
        animator.SetBool("isOn", false);
    }

    private void activate_door()
    {
        text_difficulty.gameObject.SetActive(true);
        // The max marker appears only when the difficulty exactly equals MAX_DIFFICULTY.
        if (player.ins.dimension.current_dimension_difficulty == player_dimension.MAX_DIFFICULTY)
        {
            text_max.gameObject.SetActive(true);
        }
        else
        {
            text_max.gameObject.SetActive(false);
        }
        text_difficulty.text = (player.ins.dimension.current_dimension_difficulty).ToString();
        animator.SetBool("isOn", true);
    }

    private void block_button()
    {
        button_portal.interactable = false;
        button_npc.interactable = false;
    }

    private void unblock_button()
    {
        button_portal.interactable = true;
        button_npc.interactable = true;
    }

    public void OnClick_Alex()
    {
        ui.ins.window.Open("win_parallel");
    }

    public void OnClick_portal()
    {
        // Does nothing while the portal is locked.
        if (player.ins.dimension.portal_unlocked)
        {
            if (!(player.ins.dimension.dimension_door_active))
            {
                // open_portal is passed to the warning as its action, not called here.
                // Refresher.UI is invoked as soon as Add returns, not after the player's choice.
                ui.ins.warning.Add("warning_dimension_open", "continue", "cancel",
                    player.ins.dimension.open_portal);

                Refresher.UI.Invoke();
            }
            else
            {
                player.ins.dimension.enter_portal();
            }
        }
    }
}
