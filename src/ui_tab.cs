/*
 * Pairs pages and plain Buttons by index, like ui_global_tab, but includes inactive buttons and
 * remembers the open index in page_now. The shown page's button is made non-interactable in both
 * modes. With allowSwitchOff, opening the current page again closes all, and Close_All is
 * Open_Page(-1).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ui_tab : MonoBehaviour
{
    #region "屬性"
    private int page_now;
    private List<GameObject> _tab_pages = new List<GameObject>();
    private List<Button> _tabs_buttons = new List<Button>();
    public bool allowSwitchOff = false;

    public List<GameObject> tab_pages
    {
        get
        {
            if (_tab_pages.Count == 0)
            {
                foreach (Transform t in parent_page)
                {
                    _tab_pages.Add(t.gameObject);
                }
            }
            return _tab_pages;
        }
    }
    public List<Button> tab_buttons
    {
        get
        {
            if (_tabs_buttons.Count == 0)
            {
                // Passing true means tabs under inactive objects still count when pairing with
                // pages.
                _tabs_buttons = parent_button.GetComponentsInChildren<Button>(true).ToList();
            }
            return _tabs_buttons;
        }
    }
    private int element_num
    {
        get
        {
            return Mathf.Min(tab_pages.Count, tab_buttons.Count);
        }
    }
    #endregion

    #region "檢視端連結"
    public Transform parent_page;
    public Transform parent_button;
    #endregion
    #region "事件"

    #endregion

    #region "事件方程式"
    private void Awake()
    {
        if (allowSwitchOff)
        {
            Close_All();
        }
        else
        {
            Open_Page(0);
        }
    }
    public void Open_Page(int no)
    {
        int c = element_num;
        if (allowSwitchOff)
        {
            // The upper bound c is itself out of range, so any index that is too high closes every
            // page: with c = 3, no = 5 becomes 3 and matches no page.
            no = Mathf.Clamp(no, -1, c);
            // page_now starts at 0, so Awake's Close_All runs Open_Page(-1), closes everything and
            // sets page_now to -1, and the first Open_Page(0) then opens page 0.
            if (page_now == no)
            {
                no = -1;
            }
        }
        else
        {
            // A negative index becomes 0, while a too-high one becomes c and shows no page.
            no = Mathf.Clamp(no, 0, c);
        }
        int now = page_now;
        for (int i = 0; i < c; i++)
        {
            if (allowSwitchOff)
            {
                bool b = (i == no) && (!(now == no));
                tab_pages[i].SetActive(b);
                tab_buttons[i].interactable = !b;
            }
            else
            {
                bool b = (i == no);
                tab_pages[i].SetActive(b);
                tab_buttons[i].interactable = !b;
            }
        }
        // Storing the clamped index, or -1 after a close, is what lets the next call detect a
        // repeat of the same page.
        page_now = no;
    }
    #region "檢視端連結方程式"
    public void Close_All()
    {
        Open_Page(-1);
    }

    #endregion
    #endregion

    #region "輔助方程式"
    #endregion

}
