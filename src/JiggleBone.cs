/*
 * Makes a child Rigidbody lag behind its parent. Each frame it pushes the body opposite to the
 * parent's movement since the last frame, ignoring z and scaled by 100. It snaps the body back to
 * its starting local position if it drifts more than 10 units, and it pins the chosen Euler axes
 * to their Awake values. It needs a parent and a Rigidbody.
 */
using UnityEngine;

public class JiggleBone : MonoBehaviour {

	private Transform thisParent;
	private Rigidbody thisRigidbody;
    Vector3 parentPosLastFrame = Vector3.zero;

    private Vector3 rotation_origin;
    private Vector3 localPosition_origin;

    public bool freeze_rot_x;
    public bool freeze_rot_y;
    public bool freeze_rot_z;


    void Awake(){
		thisParent = transform.parent;
        parentPosLastFrame = thisParent.position;
		thisRigidbody = GetComponent<Rigidbody>();
        rotation_origin = transform.localRotation.eulerAngles;
        localPosition_origin = transform.localPosition;
    }

    void Update () {
   		// The vector runs from the current position to the last one, so the force points against
   		// the parent's motion.
   		Vector3 distanceMoved = parentPosLastFrame - thisParent.position;
		distanceMoved.z = 0;
		thisRigidbody.AddForce(distanceMoved*100);
		parentPosLastFrame = thisParent.position;

        if(Vector3.Distance(transform.localPosition, localPosition_origin) > 10) {
            transform.localPosition = localPosition_origin;
        }

        Vector3 r = transform.localRotation.eulerAngles;
        if (freeze_rot_x) {
            r.x = rotation_origin.x;
        }
        if (freeze_rot_y) {
            r.y = rotation_origin.y;
        }
        if (freeze_rot_z) {
            r.z = rotation_origin.z;
        }
        transform.localRotation = Quaternion.Euler(r);
    }
}
