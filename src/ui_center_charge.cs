/*
 * Draws the charge bar as a one-pixel-wide gradient texture and moves a fish-level marker along
 * it. Refresh_UI reads the rank's level span and the player's level, sets the rates where the
 * gradient changes colour, and repaints every pixel through Get_Color. Get_Rate and Get_Color give
 * meaningful results only after that, because `all` starts at zero. Refresh_UI_Pingpong reacts to
 * game-state changes: while waiting it starts a coroutine that swings the marker target, and
 * otherwise it fixes the target at the fish's level. Each frame, Update fills the bar to the
 * current charge and eases the marker toward fishLv_target.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ui_center_charge : MonoBehaviour
{
// ## UI Setting ## //
	public UnityEngine.UI.Image img_charge;
	public UnityEngine.UI.Image img_icon;
	public Text text_lvMax;
	public Text text_lvMin;
	public GameObject icon_isNew;
	
	public Color color_min;
	public Color color_mid;
	public Color color_mid_max;
	public Color color_max;
// ## //





// ## Private ## //
	int min;		int mid;		int max;
	int rank;
	int all;

	int mid_min;		int mid_max;
	float min_mid_rate;		float mid_rate;		float mid_max_rate;

    Texture2D texture;
	Sprite sprite_charge;
	public int texture_resolution;
    
	public RectTransform trans_base;
	public RectTransform trans_fishLv;

	bool initialized;
	game.state state_now;
	float fishLv_target;
// ## //





	public Color Get_Color(float rate)
	{
		// Maps a rate in 0..1 to a four-stop gradient: color_min, then the penalised mid colour at
		// mid_rate, then color_mid_max at mid_max_rate, then color_max at 1. Color.Lerp clamps t,
		// so any rate below min_mid_rate comes out as color_min. Example: min 10, max 30, mid 20,
		// mid_down 5, mid_up 4 give stops 0.25, 0.5 and 0.7, and rate 0.375 lands halfway between
		// color_min and the mid colour.
		Color _return = Color.white;

		//Penalty
		Color _color_mid=Color.Lerp(color_mid,color_min,1-player.ins.status.exp_overLv_penalty);

		// A rate that sits exactly on a stop returns that stop's colour directly and skips the
		// division.
		if(rate <= mid_rate)
		{
			if(rate-min_mid_rate==0)
			{
				_return = color_min;
			}
			else
			{
				_return = Color.Lerp(color_min,_color_mid,(rate-min_mid_rate)/(mid_rate-min_mid_rate));
			}
		}
		else if(rate <= mid_max_rate)
		{
			if(rate-mid_rate==0)
			{
				_return = _color_mid;
			}
			else
			{
				_return = Color.Lerp(_color_mid,color_mid_max,(rate-mid_rate)/(mid_max_rate-mid_rate));
			}
		}
		else
		{
			if(rate-mid_max_rate==0)
			{
				_return = color_mid_max;
			}
			else
			{
				_return = Color.Lerp(color_mid_max,color_max,(rate-mid_max_rate)/(1-mid_max_rate));
			}
		}

		return _return;
	}

	/// <summary>
	/// Estimates total damage per second: character dps scaled by 7/5, plus each turret at its
	/// level, multiplied by 1 + crit_rate*crit_mult. It places that between the base fish life at
	/// the mid level and at the max level, then returns that fraction of the levels above mid.
	/// Example: life 100 at mid, 300 at max, dps 200, max-mid 10 gives 5. A negative fraction
	/// becomes 0, and there is no upper clamp.
	/// </summary>
	int mid_up
	{
		get
		{
			double _dps = player.ins.character.dps_total/5*7;
			foreach(player_turret _t in player.ins.turret)
			{
				_dps += _t.dps((int)_t.lv);
			}
			_dps *= 1+player.ins.status.crit_rate*player.ins.status.crit_mult;

			double _min = data.ins.setting.Get_fish_life_base(mid);
			double _max = data.ins.setting.Get_fish_life_base(max);

			double _rate = (_dps-_min)/(_max-_min);

			if(_rate<0)_rate=0;

			return (int)((max-mid)*_rate);
		}
	}

	/// <summary>
	/// Number of levels below the player's level where the gradient begins, taken straight from
	/// settings.
	/// </summary>
	int mid_down
	{
		get{ return data.ins.setting.exp_lvDiff_max;}
	}







	/// <summary>
	/// Position of a level inside the rank's span, for example min 10, all 20, lv 15 gives 0.25.
	/// Levels outside the span give values below 0 or above 1.
	/// </summary>
	public float Get_Rate(int lv)
	{ 
		return (float)(lv-min)/all;
	}


	void Awake()
	{
		// The texture is 1 pixel wide and texture_resolution pixels tall, so texture_resolution
		// must be set before Awake. Clamp keeps sampling at the ends from wrapping to the opposite
		// colour.
		texture = new Texture2D(1,texture_resolution);
		texture.wrapMode = TextureWrapMode.Clamp;

		Refresher.UI.AddListener(Refresh_UI);
		Refresher.UI.AddListener(Refresh_UI_Pingpong);
		Refresher.Initiate.AddListener(Refresh_Init);
	}

	void Update()
	{
		// Everything below reads player and game data, which is unavailable until the player is
		// loaded.
		if(!player.isLoaded) return;

		img_charge.fillAmount = game.ins.charge_now;

	
		Update_fishLv();
	}






	public void Refresh_Init()
	{
		initialized = false;
	}

	public void Refresh_UI()
	{
		rank = (int)player.ins.character.rank;

		min = data.ins.setting.Get_lvMin(rank);
		max = data.ins.setting.Get_lvMax(rank);
		mid = (int)player.ins.character.lv;
		
		all = max - min;

		mid_min = mid - mid_down;
		mid_max = mid + mid_up;
		min_mid_rate = (float)(mid_min-min)/all;
		mid_rate = (float)(mid-min)/all;
		mid_max_rate = (float)(mid_max-min)/all;

		// Row i gets the colour for rate i/resolution, bottom to top. With 100 rows, row 50 gets
		// 0.5, and the top row gets 0.99, never 1.
		for(int i=0 ; i<texture_resolution ; i++)
		{
			texture.SetPixel(0,i,Get_Color((float)i / texture_resolution));
		}
		texture.Apply();
		 
		Rect _rt = new Rect(0,0,texture.width,texture.height);
		// One sprite over the texture, which the loop above redraws.
		if(sprite_charge == null)
			sprite_charge = Sprite.Create(texture,_rt,new Vector2(0.5f,0.5f),100);
		img_charge.sprite = sprite_charge;
		
		text_lvMax.text = max.ToString();
		text_lvMin.text = min.ToString();
	}

	public void Refresh_UI_Pingpong()
	{
		// Acts only when the state has changed, or after Refresh_Init cleared the flag so the
		// current state is applied again.
		if(!initialized || state_now != game.ins.state_now)
		{
		   state_now = game.ins.state_now;

		   if(state_now == game.state.wait)
		   {
				trans_fishLv.gameObject.SetActive(true);

				// A new coroutine starts on each entry into wait, and it ends by itself once the
				// state leaves wait.
				StartCoroutine(IE_fishLv_PingPong());
		   }
		   else if(state_now == game.state.found
			 ||    state_now == game.state.fight
			 ||    state_now == game.state.fightDone
			 ||    state_now == game.state.initiate)
		   {  
				trans_fishLv.gameObject.SetActive(true);
				// The marker cannot pass the current charge fill and stays 3% from either end.
				// Example: height 200, fish rate 0.6, charge 0.4 gives a target of 80.
				fishLv_target = trans_base.rect.height * Mathf.Clamp(Mathf.Clamp(Get_Rate((int)game.ins.fish.lv),0,game.ins.charge_now),0.03f,0.97f);
                icon_isNew.SetActive(game.ins.fish.canAuto==false
									&& (int)player.ins.mastery.dic["mastery_auto"] >= 2 );
		   }
		   else
		   {
				trans_fishLv.gameObject.SetActive(false);
				icon_isNew.SetActive(false);
		   }
	  
		   initialized = true;
		}
	}



// ## System ## //
	System.Collections.IEnumerator IE_fishLv_PingPong()
	{
		float _t=0;

		// Each swing starts from the bottom of the bar.
		trans_fishLv.anchoredPosition = new Vector3(0,0);
		while(game.ins.state_now == game.state.wait)
		{
			_t += Time.deltaTime/3;

			// _t grows by a third per second, and PingPong bounces it between 0 and the charge. At
			// charge 0.5, one upward sweep takes 1.5 s.
			fishLv_target = trans_base.rect.height * Mathf.Clamp(Mathf.PingPong(_t,game.ins.charge_now),0.03f,0.97f);

			yield return null;
		}
	}

	void Update_fishLv()
	{
		if(game.ins.charge_now > 0)
		{
			if(trans_fishLv.anchoredPosition.y != fishLv_target)
			{
				// Eases about 8×deltaTime of the remaining gap per frame, and only while some
				// charge exists.
				trans_fishLv.anchoredPosition = new Vector3(0,Mathf.Lerp(trans_fishLv.anchoredPosition.y,fishLv_target, Time.deltaTime*8));
			}
		}
	}
// ## //







}
