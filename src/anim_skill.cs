using UnityEngine;

/// <summary>
/// Shows the selected skill skin on the ship's skill anchor; particle_skill plays when a skill is
/// charged.
/// </summary>
public class anim_skill : MonoBehaviour
{
    public ParticleSystem particle_skill;

    private GameObject myObj;
    private data_skin_element mySkin;

    void Awake()
    {
        Refresher.Skin.AddListener(Refresh_Skin);
    }

    void LateUpdate()
    {
        if (!player.isLoaded) return;
        transform.position = anim.ins.ship.myObj_prefab.pos_skill.transform.position;
    }

    public void Refresh_Skin()
    {
        // Rebuilds only when the selected skin changes.
        if (mySkin == player.ins.skin.selected[data_skin.Type.skill]) return;
        if (myObj != null) Destroy(myObj);
        mySkin = player.ins.skin.selected[data_skin.Type.skill];
        myObj = Instantiate(mySkin.prefab);
        myObj.transform.parent = transform;
        myObj.transform.localPosition = Vector3.zero;
    }
}
