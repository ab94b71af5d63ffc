using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sends the entered coupon code, ignoring empty input, then clears the field.
/// </summary>
public class ui_win_coupon : ui_win_base {

	public InputField inputfield_coupon;

	public void Submit () {
		string text = inputfield_coupon.text;
		if(string.IsNullOrEmpty(text)) return;
		addon.ins.ralvaren.Coupon_Request(text, true); 
		inputfield_coupon.text = string.Empty;
	}
}
