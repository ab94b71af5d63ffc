/*
 * Closes a window, first reactivating its parent window if one is set.
 */
using UnityEngine;

public class ui_win_base : MonoBehaviour {

    public GameObject win_parent;

    public void Close () {
        if(win_parent!=null) win_parent.SetActive(true);
        gameObject.SetActive(false);
	}
}
