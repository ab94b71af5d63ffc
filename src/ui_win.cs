using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Keeps a list of every child window, inactive ones included, gathered in Awake. Open finds a
/// window by GameObject name, Close shuts the first open one, and CloseAll hides all of them, also
/// on each Refresher.Initiate event.
/// </summary>
public class ui_win : MonoBehaviour { 

    public CanvasGroup canvasGroup;
	List<ui_win_base> windows = new List<ui_win_base>();

	public ui_win_alchemy alchemy; 
	public ui_win_mastery mastery;
	public ui_win_sendbird sendbird_global;
	public ui_win_sendbird_china sendbird_china;
	public ui_win_base shop;
    public ui_win_shopEmail paymentwall_email;

    void Awake () {
		Refresher.Initiate.AddListener(CloseAll);
        windows = GetComponentsInChildren<ui_win_base>(true).ToList();
	}

	public bool isOpening {get{
			foreach(ui_win_base window in windows) { if(window.gameObject.activeSelf) return true; }
			return false;
	}}

	public void Close () {
		// In tester builds, destroyed windows are dropped from the list before it is walked.
		if (Main.ins.BuildOptions.TesterMod) windows.RemoveAll(x => x == null);
        foreach(ui_win_base window in windows){
			// Only the first active window in list order closes, through its own Close, which may
			// reactivate its parent.
			if(window.gameObject.activeSelf) {window.Close();break;}
		}
	}

	public void CloseAll () {
		if (Main.ins.BuildOptions.TesterMod) windows.RemoveAll(x => x == null);
        foreach (ui_win_base window in windows){
			if(window!=null) window.gameObject.SetActive(false);
		}
	}

	public void Open (string name) {
		if (Main.ins.BuildOptions.TesterMod) windows.RemoveAll(x => x == null);
        foreach(ui_win_base window in windows){
			if(window.name==name) {window.gameObject.SetActive(true); break;}
		}
	}
}
