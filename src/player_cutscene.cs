/*
 * Records which cutscenes the player has already seen and plays each one at most once, and only in
 * the base dimension. Load rebuilds the seen list from names stored in the player JSON, and Save
 * writes those names back. Show checks its inputs and starts IE_Show, which fades the screen to
 * black while lowering sfx volume, waits, switches the camera and spawns the cutscene prefab. It
 * then stores a callback in onCutsceneFinished. When other code invokes that callback, the prefab
 * is destroyed, the cutscene is marked seen, and IE_Finish restores the camera and fades back in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON_Ex;

public class player_cutscene : MonoBehaviour {
	/// <summary>
	/// Hooking into the shared Refresher events makes this list part of every global save and load
	/// pass.
	/// </summary>
	void Awake(){
		Refresher.Save.AddListener(Save);
		Refresher.Load.AddListener(Load);
	}

	//////////////////////////////////////////////////////////////////////////////////
	// Properties
	//////////////////////////////////////////////////////////////////////////////////
	public List<data_cutscene_element> list { get; private set; }


	//////////////////////////////////////////////////////////////////////////////////
	// Load Save
	//////////////////////////////////////////////////////////////////////////////////
	public void Load(){
		// Each load starts from an empty list, and any stored name that Get_element cannot resolve
		// is dropped.
		list = new List<data_cutscene_element>();

		if(player.ins.json["cutscene"] != null){
			for(int i=0; i < player.ins.json["cutscene"].Count; i++){
				data_cutscene_element cutscene= data.ins.cutscene.Get_element( player.ins.json["cutscene"][i].Value );

				if(cutscene != null){
					list.Add( cutscene );
				}
			}
		}
	}

	public void Save(){
		// An empty list leaves any existing "cutscene" entry in the player JSON untouched.
		if(this.list.Count > 0){
			
			// The array is replaced before refilling, so repeated saves do not append duplicate
			// names.
			player.ins.json["cutscene"] = new JSONArray();

			foreach(data_cutscene_element element in list){
				player.ins.json["cutscene"].Add( element.name_withoutPrefix );
			}
		}
	}



	//////////////////////////////////////////////////////////////////////////////////
	// Commands
	//////////////////////////////////////////////////////////////////////////////////
	public void Show(data_cutscene_element cutscene){
		Show( cutscene , null);
	}
	public void Show(data_cutscene_element cutscene, System.Action action){
		// validate
		if(cutscene == null) return;
		// A seen cutscene, or any dimension other than plain Base (Fake_Base included), returns
		// silently, and the action is never called.
		if(this.list.Contains(cutscene)) return;
		if(!player.ins.dimension.is_base_dimension()) return;

		StartCoroutine( IE_Show(cutscene, action) );
	}
	IEnumerator IE_Show(data_cutscene_element cutscene, System.Action action) {
		game.ins.Force_Idle();
		player.ins.ship.UnSet_Place();

		UnityEngine.UI.Image faderImg = ui.ins.loading.Panel_Fader.GetComponent<Image>();
		faderImg.gameObject.SetActive(true);

		Color target = new Color(0, 0, 0, 0); // black colored
		float progress = 1f;
		// Alpha is 1 - progress, so it climbs from 0 to 1 over about one second of frame time;
		// after 0.25 s it is 0.25. The sfx volume drops by the same per-frame amount.
		while (progress > 0) {
			progress -= Time.deltaTime;
			target.a = 1f - progress;
			faderImg.color = target;

			sound.ins.sfx.volume -= Time.deltaTime;

			yield return null;
		}

		addon.ins.admob.Hide();

		yield return new WaitForSeconds(3); // after fade out, wait for a while



			cam.ins.Set_Mod(cam.mode.cutscene);

			GameObject temp = GameObject.Instantiate(cutscene.prefab) as GameObject;
			// The cutscene_mgr on the new instance is told that it started right after it is
			// spawned.
			temp.GetComponent<cutscene_mgr>().OnCutsceneStarted.Invoke();

			// The coroutine ends here. The cutscene counts as seen only when someone invokes this
			// callback. The Contains check is needed because Godmod_Show skips the seen check.
			this.onCutsceneFinished = ()=>{
				Destroy(temp);

				if(!list.Contains( cutscene )){
					list.Add( cutscene );  
				}

				StartCoroutine(IE_Finish () );
				if(action != null){ action(); }
			};
	}

	/// <summary>
	/// Each IE_Show overwrites this field, so only the most recently started cutscene's finish
	/// logic is kept.
	/// </summary>
	public System.Action onCutsceneFinished = null;

	IEnumerator IE_Finish () {
		// fade in
		cam.ins.Set_Mod(cam.mode.main);
		// The camera switches back while the screen is still black, and this pause comes before
		// the fade-in.
		yield return new WaitForSeconds(3);

		addon.ins.gc.GC();

		sound.ins.sfx.volume = 1f;
		player.ins.setting.Set_Admob();

		UnityEngine.UI.Image faderImg = ui.ins.loading.Panel_Fader.GetComponent<Image>();
		Color target = new Color(0, 0, 0, 0); // black colored
		float progress = 1f;
		while (progress > 0) {
			progress -= Time.deltaTime;
			// This mirrors the fade-out: alpha falls from 1 to 0 over about a second, and then the
			// fader is hidden.
			target.a = progress;
			faderImg.color = target;

			sound.ins.sfx.volume += Time.deltaTime;

			yield return null;
		}
		faderImg.gameObject.SetActive(false);
	}

	/// <summary>
	/// Skips the seen and dimension checks, so it can replay a cutscene that was already seen;
	/// finishing still adds it to the list only once.
	/// </summary>
	public void Godmod_Show(data_cutscene_element cutscene){
		// validate
		if(cutscene == null) return;
		StartCoroutine( IE_Show(cutscene, null) );
	}
}
