/*
 * Translates the game state into the center panel's animator triggers on each UI refresh. Idle
 * splits into harbor or idle depending on whether the ship is in harbor, and states not listed
 * leave the animation as it is. Set_State fires a trigger only when the mapped state changes.
 */
using UnityEngine;

public class ui_center_gameState : MonoBehaviour
{
	public Animator myAnim;

	public enum anim_state{ sleep, harbor, idle, wait, found, fight, done};
	/// <summary>
	/// Starting at idle means the first refresh in idle away from harbor fires no trigger.
	/// </summary>
	anim_state state_now = anim_state.idle;

	void Awake()
	{
		Refresher.UI.AddListener(Refresh_UI);
	}

	public void Refresh_UI()
	{
		switch(game.ins.state_now)
		{
			case game.state.sleep:
				Set_State(anim_state.sleep);
				break;

			case game.state.idle:
				if(player.ins.ship.isHarbor)
				{
					Set_State(anim_state.harbor);
				}
				else
				{
					Set_State(anim_state.idle);
				}
				break;

			case game.state.wait:
				Set_State(anim_state.wait);
				break;

			case game.state.found:
				Set_State(anim_state.found);
				break;

			case game.state.fight:
				Set_State(anim_state.fight);
				break;

			case game.state.done:
				Set_State(anim_state.done);
				break;
		}
	}

	void Set_State(anim_state state_target)
	{
		if(state_now != state_target)
		{
			// The trigger name is the enum name, so the animator parameters must match it exactly,
			// for example "harbor".
			myAnim.SetTrigger(state_target.ToString());
			// success is sampled only at the moment of a state change.
			myAnim.SetBool("success",game.ins.success);

			state_now = state_target;
		}
	}
}
