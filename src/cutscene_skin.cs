/*
 * Rebuilds the player's chosen skins on a cutscene model. If a player instance exists, Start
 * instantiates the selected ship under this object, hangs the inventory and skill prefabs on the
 * ship's anchors, swaps the character materials, adds turrets and recolors the pet. Set_Ship must
 * run before Set_inven and Set_skill, because those parent to anchors read from the prefab_ship
 * stored in ship_info. Every instantiated prefab hierarchy is moved to layer 11. Each LateUpdate
 * then keeps the character, pet and turret anchors on the ship's points and copies the sky color
 * to the camera.
 */
using UnityEngine;

public class cutscene_skin : MonoBehaviour {

    // my info holders
    private prefab_ship ship_info;

    // setup reference from editor
    public SkinnedMeshRenderer rod_front;
    public SkinnedMeshRenderer rod_back;
    public SkinnedMeshRenderer body_front;
    public SkinnedMeshRenderer body_back;
    public Transform hat_parent;
    public Transform pos_character;
    public Transform pos_pet;
    public Transform[] pos_turrets;

    // offsets
    private Vector3 offset_character;
    private Vector3 offset_pet;

    // camera
    public Camera mainCam;

    // main
    private void Start()
    {
        offset_pet = Vector3.zero;
        // Only the x of each world position is kept, and the y and z come from the ship anchor
        // every frame. The offsets are read before anything is built, so if pos_pet starts at x =
        // 2, the pet stays 2 units along x from the ship's character point.
        offset_pet.x = pos_pet.position.x;

        offset_character = Vector3.zero;
        offset_character.x = pos_character.position.x;

        // Without a player instance nothing is built and ship_info stays null, which makes
        // LateUpdate return early every frame.
        if (player.ins == null)
        {
            return;
        }

        Set_Ship();
        Set_inven();
        Set_skill();
        Set_character();
        Set_turret();     
        Set_pet();        
    }

    private void Set_Ship()
    {
        // get data
        data_skin_element cur_skin = player.ins.skin.selected[data_skin.Type.ship];

        // instantiate
        GameObject ship_obj = Instantiate(cur_skin.prefab);

        // layer
        Transform[] children_trans = ship_obj.GetComponentsInChildren<Transform>(true);
        // GetComponentsInChildren with true includes inactive children, so hidden parts of the
        // ship also end up on layer 11.
        ship_obj.layer = 11;
        foreach(Transform child in children_trans)
        {
            child.gameObject.layer = 11;
        }

        // change position
        ship_obj.transform.parent = this.transform;
        // Zeroed after parenting so the ship sits on this object's origin.
        ship_obj.transform.localPosition = Vector3.zero;

        // get list
        ship_info = ship_obj.GetComponent<prefab_ship>();
    }

    private void Set_inven()
    {
        // get data
        data_skin_element cur_skin = player.ins.skin.selected[data_skin.Type.inven];

        // instantiate
        GameObject inven_obj = Instantiate(cur_skin.prefab);

        // layer
        Transform[] children_trans = inven_obj.GetComponentsInChildren<Transform>(true);
        inven_obj.layer = 11;
        foreach (Transform child in children_trans)
        {
            child.gameObject.layer = 11;
        }

        // change position
        inven_obj.transform.parent = ship_info.pos_inven;
        // The parent came from ship_info.pos_inven, so Set_Ship has to run before this.
        inven_obj.transform.localPosition = Vector3.zero;
    }

    private void Set_skill()
    {
        // get data
        data_skin_element cur_skin = player.ins.skin.selected[data_skin.Type.skill];

        // instantiate
        GameObject skill_obj = Instantiate(cur_skin.prefab);

        // layer
        Transform[] children_trans = skill_obj.GetComponentsInChildren<Transform>(true);
        skill_obj.layer = 11;
        foreach (Transform child in children_trans)
        {
            child.gameObject.layer = 11;
        }

        // change position
        skill_obj.transform.parent = ship_info.pos_skill;
        skill_obj.transform.localPosition = Vector3.zero;
    }

    private void Set_turret()
    {
        // Places one turret per entry of player.ins.turret, so pos_turrets and
        // data.ins.setting.turret need at least that many entries.
        int len = player.ins.turret.Length;
        for(int i = 0; i < len; i ++)
        {
            // get data
            data_skin.Type turret_type = data_skin.Type.turret_00;
            // Indexes 0 to 3 map to turret_00 to turret_03. Any higher index keeps the default
            // turret_00.
            switch(i)
            {
                case 0:
                    turret_type = data_skin.Type.turret_00;
                    break;
                case 1:
                    turret_type = data_skin.Type.turret_01;
                    break;
                case 2:
                    turret_type = data_skin.Type.turret_02;
                    break;
                case 3:
                    turret_type = data_skin.Type.turret_03;
                    break;
            }
            data_skin_element cur_skin = player.ins.skin.selected[turret_type];

            // instantiate
            GameObject turret_obj = Instantiate(cur_skin.prefab);

            // layer
            Transform[] children_trans = turret_obj.GetComponentsInChildren<Transform>(true);
            turret_obj.layer = 11;
            foreach (Transform child in children_trans)
            {
                child.gameObject.layer = 11;
            }

            // change position
            turret_obj.transform.parent = pos_turrets[i];
            // After placement the turret is activated only when the character's base_rank reaches
            // that slot's need_rank. For example, rank 3 against need_rank 5 passes false.
            turret_obj.transform.localPosition = Vector3.zero;

            // enable
            turret_obj.GetComponent<prefab_turret>().Anim_activate(player.ins.character.base_rank >= data.ins.setting.turret[i].need_rank);
        }
    }

    private void Set_pet()
    {
        // get object
        Renderer[] renderers = pos_pet.GetComponentsInChildren<Renderer>(true);

        // get data
        data_skin_element cur_skin = player.ins.skin.selected[data_skin.Type.pet];

        // replace material
        int len = renderers.Length;
        for(int i = 0; i < len; i ++)
        {
            // Every renderer under pos_pet, inactive ones included, gets the single pet skin
            // material.
            renderers[i].material = cur_skin.material;
        }
    }

    private void Set_character()
    {
        // do rod
        data_skin_element rod_skin = player.ins.skin.selected[data_skin.Type.rod];
        rod_front.material = rod_skin.material;
        rod_back.material = rod_skin.material;

        // hat
        data_skin_element hat_skin = player.ins.skin.selected[data_skin.Type.hat];
        // A hat skin without a prefab means no hat. Only the hat's root, front and back get layer
        // 11, unlike the full-hierarchy loops elsewhere.
        if (hat_skin.prefab != null)
        {
            GameObject hat = Instantiate(hat_skin.prefab);
            hat.layer = 11;
            hat.transform.SetParent(this.hat_parent);
            hat.transform.localPosition = Vector3.zero;
            hat.transform.localEulerAngles = Vector3.zero;
            prefab_hat hat_script = hat.GetComponent<prefab_hat>();
            hat_script.Refresh_Side(true);

            hat_script.front.layer = 11;
            hat_script.back.layer = 11;
        }

        // do body
        Material[] my_materials_front = body_front.materials;
        // Both body renderers need at least three material slots. Slot 1 takes hair, and slot 2
        // takes the body skin, with the back renderer using material_sub instead of material.
        Material[] my_materials_back = body_back.materials;

        data_skin_element hair_skin = player.ins.skin.selected[data_skin.Type.hair];
        my_materials_front[1] = hair_skin.material;
        my_materials_back[1] = hair_skin.material;

        data_skin_element body_skin = player.ins.skin.selected[data_skin.Type.body];
        my_materials_front[2] = body_skin.material;
        my_materials_back[2] = body_skin.material_sub;

        // The edited arrays are assigned back, because changing elements of the fetched arrays
        // alone does not update the renderers.
        body_front.materials = my_materials_front;
        body_back.materials = my_materials_back;
    }

    // update
    private void LateUpdate()
    {
        // wait until loaded
        if(ship_info == null)
        {
            // Until a ship exists there is nothing to follow, and the camera background is not
            // updated either.
            return;
        }

        // soft link
        pos_character.position = ship_info.pos_character.transform.position + offset_character;
        // The pet follows the ship's character point rather than a point of its own, shifted only
        // by its own x offset.
        pos_pet.position = ship_info.pos_character.transform.position + offset_pet;

        int len = pos_turrets.Length;
        for (int i = 0; i < len; i++)
        {
            // The loop length comes from pos_turrets, so the ship prefab's pos_turret needs at
            // least as many entries.
            pos_turrets[i].position = ship_info.pos_turret[i].transform.position;
        }

        // other
        mainCam.backgroundColor = Ambient_Controller.ins.color_sky;
    }
}
