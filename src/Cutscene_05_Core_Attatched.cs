/*
 * Calling Attatch moves this object under attatch_target and places it at that target's position.
 */
using UnityEngine;

public class Cutscene_05_Core_Attatched : MonoBehaviour {
    public Transform attatch_target;
    private bool attatched = false;

    public void Attatch(){
        attatched = true;

        transform.SetParent(attatch_target);
        // This is set after reparenting, so zero is the new parent's origin rather than the old
        // parent's.
        transform.localPosition = Vector3.zero;
        
    }

    // Update is called once per frame
    void Update () {
		
	}
}
