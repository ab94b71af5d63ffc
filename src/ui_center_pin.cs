/*
 * Lets the player choose a level with a slider, or by typing it, once the chargepin mastery is at
 * least 1. _lv holds the choice, and LateUpdate writes the clamped value back to the slider and
 * label every frame, so dragging is the only way the slider updates _lv. Two clicks within 0.2 s
 * open the text field. Refresh_Init resets the choice to the rank's max level.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_center_pin : MonoBehaviour
{
	public Slider slider_pin;
	public Text text_lv;

	int _lv;

	public InputField input_lv;
	float time_touched;

	bool dragging;


	/// <summary>
	/// Editing is allowed only in the idle, none and sleepToIdle states.
	/// </summary>
	public bool isInteractable
	{
		get{ return game.ins.state_now == game.state.idle
		        || game.ins.state_now == game.state.none
		        || game.ins.state_now == game.state.sleepToIdle;
		}
	}

	public int lv
	{
		// Clamped to the slider bounds that Refresh_UI sets, so with range 10–30 a stored 45 reads
		// as 30.
		get{ return (int)Mathf.Clamp(_lv,slider_pin.minValue,slider_pin.maxValue); }
		private set{ _lv=value; }
	}

	void Awake()
	{
		Refresher.UI.AddListener(Refresh_UI);
		Refresher.Initiate.AddListener(Refresh_Init);
	}

	void Refresh_Init()
	{
		lv = data.ins.setting.Get_lvMax((int)player.ins.character.rank);
	}

	void Refresh_UI()
	{
		if((int)player.ins.mastery.dic["mastery_chargepin"] < 1)
		{
			slider_pin.gameObject.SetActive(false);
		}
		else
		{
			slider_pin.gameObject.SetActive(true);

			slider_pin.interactable =isInteractable;
			input_lv.enabled = isInteractable;
			
			slider_pin.maxValue = data.ins.setting.Get_lvMax((int)player.ins.character.rank);
			slider_pin.minValue = data.ins.setting.Get_lvMin((int)player.ins.character.rank);
		}
		
	}

	void Update()
	{
		if(time_touched > 0)
		{
			time_touched -= Time.deltaTime;
		}
	}

	void LateUpdate()
	{
		slider_pin.value = lv;
		text_lv.text = lv.ToString();
	}



	public void Click_Test()
	{
		// The first click opens a 0.2 s window, and a second click inside it opens the field,
		// preloaded with the current value.
		if(time_touched > 0)
		{
			if(isInteractable)
			{
				input_lv.text = slider_pin.value.ToString();

				input_lv.Select();
				input_lv.ActivateInputField();
			}
		}
		else
		{
			time_touched = 0.2f;
		}
	}

	public void Input_finished()
	{
		int _parsed;
		// Non-numeric text is ignored. An out-of-range number is stored and clamped only when
		// read.
		if(int.TryParse(input_lv.text, out _parsed))
		{
			lv = _parsed;
		}
	}

	public void Pointer_Down()
	{
		dragging = true;
	}

	public void Pointer_Up()
	{
		dragging = false;
	}
	
	public void Slider_Changed()
	{
		// Ignores slider changes not made by the pointer, such as the value writes from
		// LateUpdate.
		if(dragging)
		{
			lv = (int)slider_pin.value;
		}
	}
}
