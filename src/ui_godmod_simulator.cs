/*
 * Gives a debug panel for reading and overwriting the player's levels. Awake indexes every child
 * InputField, inactive ones included, by its GameObject name. OnEnable copies the current levels
 * into the fields, and Click_Submit parses them back and triggers a UI refresh. Both methods find
 * fields by fixed names or by "input_" plus an enhance or monument name, so each such field must
 * exist in the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
 
public class ui_godmod_simulator : MonoBehaviour {

	Dictionary<string,InputField> inputDic = new Dictionary<string,InputField>();

	void Awake () {
		// Passing true also picks up fields on inactive objects; two fields with the same
		// GameObject name make Dictionary.Add throw.
		List<InputField> list = GetComponentsInChildren<InputField>(true).ToList();
		foreach(InputField input in list){ inputDic.Add(input.gameObject.name, input); }
	}

	void OnEnable () {

		// Before the player data is loaded the fields keep whatever text they already hold.
		if(false==player.isLoaded) return;

        inputDic["input_lv"].text = player.ins.character.lv.ToString();
        inputDic["input_rod"].text = player.ins.character.rod_lv.ToString();
        inputDic["input_pet"].text = player.ins.pet.lv.ToString();
        inputDic["input_turret_0"].text = player.ins.turret[0].lv.ToString();
        inputDic["input_turret_1"].text = player.ins.turret[1].lv.ToString();
        inputDic["input_turret_2"].text = player.ins.turret[2].lv.ToString();
        inputDic["input_turret_3"].text = player.ins.turret[3].lv.ToString();

		List<data_enhance_element> list_Enhance = data.ins.enhance.list;
		foreach(data_enhance_element enhance in list_Enhance){
			inputDic["input_"+enhance.name].text = player.ins.enhance.Get_element(enhance).lv.ToString(); 
		}
			
		// Only places of the monument type have a field, e.g. "input_" plus the place's name.
		List<data_place_element> list_place = data.ins.place.list.Where(place=>place.type==data_place.Type.monument).ToList();
		foreach(data_place_element place in list_place){
			inputDic["input_"+place.name].text = player.ins.place.Get_dic(place).lv.ToString(); 
		}
	}

    public void Click_Submit() {
        // Empty or non-numeric text in any field stops the submit before a level is written.
        if (inputDic.Values.Any(input => !int.TryParse(input.text, out _))) return;
        player.ins.character.lv = int.Parse(inputDic["input_lv"].text);
        player.ins.character.rod_lv = int.Parse(inputDic["input_rod"].text);
        player.ins.pet.lv = int.Parse(inputDic["input_pet"].text);
        player.ins.turret[0].lv = int.Parse(inputDic["input_turret_0"].text);
        player.ins.turret[1].lv = int.Parse(inputDic["input_turret_1"].text);
        player.ins.turret[2].lv = int.Parse(inputDic["input_turret_2"].text);
        player.ins.turret[3].lv = int.Parse(inputDic["input_turret_3"].text);

        List<data_enhance_element> list_Enhance = data.ins.enhance.list;
        foreach (data_enhance_element enhance in list_Enhance) {
            player.ins.enhance.Get_element(enhance).lv = int.Parse(inputDic["input_" + enhance.name].text);
        }

        // This uses the same monument filter as OnEnable, so it writes back exactly the fields
        // that OnEnable filled.
        List<data_place_element> list_place = data.ins.place.list.Where(place => place.type == data_place.Type.monument).ToList();
        foreach (data_place_element place in list_place) {
            player.ins.place.Get_dic(place).lv = int.Parse(inputDic["input_" + place.name].text);
        }
        // Listeners on Refresher.UI then redraw with the new levels.
        Refresher.UI.Invoke();
    }
}
