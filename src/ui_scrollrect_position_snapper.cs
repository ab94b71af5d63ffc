/*
 * While the popup's opening animation plays or blends, pins the scroll view at normalized position
 * 1, the top for vertical and the right edge for horizontal.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_scrollrect_position_snapper : MonoBehaviour {

    public ScrollRect scrollRect;
    public Animator popup_animator;
	
	// Update is called once per frame
	void Update () {
        if (popup_animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1 || popup_animator.IsInTransition(0))
        {
            if (scrollRect.vertical)
                scrollRect.verticalNormalizedPosition = 1;
            if (scrollRect.horizontal)
                scrollRect.horizontalNormalizedPosition = 1;
        }
    }
}
