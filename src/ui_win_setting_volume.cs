/*
 * Stores its Slider's value as the volume of its sound group. The Slider is looked up once, on
 * first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_setting_volume : MonoBehaviour {
	private Slider _mySlider;

	public Slider mySlider {
		get {
			if (_mySlider == null) {
				_mySlider = GetComponent<Slider>();
			}
			return _mySlider;
		}
	}

	public sound.group_type group;

	public void Change_volume() {
		addon.ins.setting.Set_volume(group, mySlider.value);
	}
}
