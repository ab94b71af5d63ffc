/*
 * Each frame draws a two-point line from this object to pos_target. When Uv_Anim is set, the frame
 * also scrolls the line material's main texture.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Linerenderer_Link : MonoBehaviour {

    public Transform pos_target;
    LineRenderer _LR;

    LineRenderer LR {
        get {
            if(_LR == null) {
                _LR = GetComponent<LineRenderer>();
            }
            return _LR;
        }
    }

	private float offset;
    public bool Uv_Anim;

    void Update() {
        LR.SetPosition(0,transform.position);
        LR.SetPosition(1, pos_target.position);


        if (Uv_Anim) {
            // The offset drops 5 units per second and is pulled back above -1, so it stays between
            // -1 and 0.
            LR.material.SetTextureOffset("_MainTex", new Vector2((offset -= Time.deltaTime * 5), 0f) );
            if (offset < -1)
                offset += 1;
        }
    }
}
