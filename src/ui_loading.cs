/*
 * Shows Panel_Load while num_loadRequest, a count of pending loads, is above zero, and logs each
 * change to that count.
 */
using UnityEngine;

public class ui_loading : MonoBehaviour {

	public GameObject Panel_Load;
	public GameObject Panel_Fader;

	[HideInInspector] int _num_loadRequest;

	public int num_loadRequest{
		get{return _num_loadRequest;}
		set{
			Debug.Log("uiLoading : "+value);
			_num_loadRequest = value;
		}
	}
		

	void LateUpdate () {
		Panel_Load.SetActive(num_loadRequest>0);
	}
}
