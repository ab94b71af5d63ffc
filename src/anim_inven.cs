/*
 * Keeps the selected inventory skin model at the ship's inventory anchor, and rebuilds it only
 * when the selection changes.
 */
using UnityEngine;

public class anim_inven : MonoBehaviour
{
    private GameObject myObj;
    private data_skin_element mySkin;

    void Awake()
    {
        Refresher.Skin.AddListener(Refresh_Skin);
    }

    void LateUpdate()
    {
        if (!player.isLoaded) return;
        transform.position = anim.ins.ship.myObj_prefab.pos_inven.transform.position;
    }

    public void Refresh_Skin()
    {
        // Compares by reference, so the same selection keeps the existing instance.
        if (mySkin == player.ins.skin.selected[data_skin.Type.inven]) return;
        if (myObj != null) Destroy(myObj);
        mySkin = player.ins.skin.selected[data_skin.Type.inven];
        myObj = Instantiate(mySkin.prefab);
        myObj.transform.parent = transform;
        myObj.transform.localPosition = Vector3.zero;
    }
}
