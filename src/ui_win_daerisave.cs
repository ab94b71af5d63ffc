using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows cloud save and load controls, switching between two sets of objects by the China_Build
/// option on every UI refresh.
/// </summary>
public class ui_win_daerisave : ui_win_base
{
	public Button save_button;
	public Button load_button;
	public GameObject[] obj_taptap;
	public GameObject[] obj_notTaptap;

	void OnEnable(){
		Refresher.UI.AddListener(Refresh);
		Refresh();
	}
	void OnDisable ()
	{
		Refresher.UI.RemoveListener(Refresh);
	}

	void Refresh ()
	{
		bool isTaptap = Main.ins.BuildOptions.China_Build;
		foreach(GameObject obj in obj_taptap) obj.SetActive(isTaptap);
		foreach(GameObject obj in obj_notTaptap) obj.SetActive(!isTaptap);
	}

	public void cloud_load_clicked()
	{
		// Loading uses the current social id.
		addon.ins.ralvaren.Cloud_Load_Warn(addon.ins.social.id);
	}

	public void cloud_save_clicked()
	{
		addon.ins.ralvaren.Cloud_Save_Warn();
	}
}
