using UnityEngine;

/// <summary>
/// Shows and grants the one-time social follow rewards. While enabled it listens to Refresher.UI to
/// mark claimed buttons as selected.
/// </summary>
public class ui_win_credit : ui_win_base {

	public ui_button_selectable button_twitter;
	public ui_button_selectable button_facebook;

	void OnEnable () {
		Refresher.UI.AddListener(Refresh_UI);
		if(player.isLoaded) Refresh_UI();
	}
	void OnDisable () {
		Refresher.UI.RemoveListener(Refresh_UI);
	}

	void Refresh_UI () {
		button_twitter.selected = player.ins.setting.reward_twitter;
		button_facebook.selected = player.ins.setting.reward_facebook;
	}

	public void OnClick_Twitter() {
		// The 20-diamond mail reward is granted only while the flag is false, and the flag is then
		// set, so it comes once; the page opens on every click.
		if(false==(bool)player.ins.setting.reward_twitter){
            player.ins.currency.diamond.Add_Mail(20, button_twitter.transform.position,false,"Twitter Reward");
            player.ins.setting.reward_twitter = true;
		}
        addon.ins.url.Open("https://twitter.com/SampleStudio");
        // The refresh marks the button as selected after the claim.
        Refresher.UI.Invoke();
	}
    public void OnClick_Facebook() {
        if (false == (bool)player.ins.setting.reward_facebook) {
            player.ins.currency.diamond.Add_Mail(20, button_facebook.transform.position,false, "Facebook Reward");
            player.ins.setting.reward_facebook = true;
        }
        addon.ins.url.Open("https://www.facebook.com/SampleStudio");
        Refresher.UI.Invoke();
    }
}
