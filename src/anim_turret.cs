using UnityEngine;

/// <summary>
/// Shows turret no's selected skin on the ship's turret anchor, switches it on once the turret can
/// be used, and plays its animator triggers.
/// </summary>
public class anim_turret : MonoBehaviour
{
    /// <summary>
    /// Each value is a trigger on the turret prefab's animator.
    /// </summary>
    public enum State
    {
        attack,
    }

    public int no;

    private GameObject myObj;
    private data_skin_element mySkin;
    private prefab_turret myObj_prefab;

    void Awake()
    {
        Refresher.Skin.AddListener(Refresh_Skin);
        Refresher.UI.AddListener(Refresh_UI);
    }

    void LateUpdate()
    {
        if (!player.isLoaded) return;
        // Follows the anchor after the ship has animated this frame.
        transform.position = anim.ins.ship.myObj_prefab.pos_turret[no].transform.position;
    }

    data_skin.Type skin_type
    {
        get
        {
            switch (no)
            {
                case 1: return data_skin.Type.turret_01;
                case 2: return data_skin.Type.turret_02;
                case 3: return data_skin.Type.turret_03;
                default: return data_skin.Type.turret_00;
            }
        }
    }

    public void Refresh_Skin()
    {
        // Rebuilds only when the selected skin changes.
        if (mySkin == player.ins.skin.selected[skin_type]) return;
        if (myObj != null) Destroy(myObj);
        mySkin = player.ins.skin.selected[skin_type];
        myObj = Instantiate(mySkin.prefab);
        myObj.transform.parent = transform;
        myObj.transform.localPosition = Vector3.zero;
        myObj_prefab = myObj.GetComponent<prefab_turret>();

        Refresh_UI();
    }

    void Refresh_UI()
    {
        if (myObj_prefab == null) return;
        myObj_prefab.Anim_activate(player.ins.turret[no].canUse);
    }

    public void Anim_Play(State state)
    {
        if (myObj_prefab == null) return;
        myObj_prefab.Anim_Play(state);
    }
}
