/*
 * Owns the model for the selected ship skin and exposes its prefab_ship, whose anchors the
 * character, pet and inventory follow. The model is rebuilt only when the skin selection changes.
 * The Animator's move flag is set to whether the ship is moving on every skin, place and initiate
 * refresh.
 */
using UnityEngine;

public class anim_ship : MonoBehaviour
{
    public prefab_ship myObj_prefab { get; private set; }
    private GameObject myObj;
    private data_skin_element mySkin;
    private Animator myObj_animator;

    public void Anim_Move()
    {
        myObj_animator.SetBool("move", player.ins.ship.moving);
    }

    void Awake()
    {
        Refresher.Skin.AddListener(Refresh_Skin);
        Refresher.Place.AddListener(Refresh_Place);
        Refresher.Initiate.AddListener(Refresh_Initiate);
    }

    void Refresh_Initiate()
    {
        Anim_Move();
    }

    void Refresh_Place()
    {
        Anim_Move();
    }

    public void Refresh_Skin()
    {
        // Compares by reference, so refreshing with the same skin keeps the current model.
        if (mySkin == player.ins.skin.selected[data_skin.Type.ship]) return;
        if (myObj != null) Destroy(myObj);
        mySkin = player.ins.skin.selected[data_skin.Type.ship];
        myObj = Instantiate(mySkin.prefab);
        myObj.transform.parent = transform;
        myObj.transform.localPosition = Vector3.zero;

        myObj_animator = myObj.GetComponent<Animator>();
        myObj_prefab = myObj.GetComponent<prefab_ship>();

        // A new model starts with the Animator's default value, so the move flag is synced
        // straight away.
        Anim_Move();
    }
}
