using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets a tester load cloud data for any user id, starting with the current social id filled in.
/// </summary>
public class ui_win_daerisave_testerLoad : ui_win_base
{
	public InputField inputfield_userid;

	void OnEnable(){
		inputfield_userid.text = addon.ins.social.id;
	}

	public void Submit () {
		if(string.IsNullOrEmpty(inputfield_userid.text)) return;
		addon.ins.ralvaren.Cloud_Load_Warn(inputfield_userid.text); 
	}
}
