/*
 * Pairs child pages under parent_page with ui_button_selectable tabs under parent_button by index,
 * up to the length of the shorter list. In the default mode one page is shown, and the Button
 * component on its tab is made non-interactable. With allowSwitchOff, all pages start closed,
 * opening the already open page closes it, and the tab's selected flag marks the open page
 * instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ui_global_tab : MonoBehaviour
{
    #region "屬性"
    private List<GameObject> _tab_pages = new List<GameObject>();
    private List<ui_button_selectable> _tabs_buttons = new List<ui_button_selectable>();
    public bool allowSwitchOff = false;

    public List<GameObject> tab_pages
    {
        get
        {
            // The list is filled lazily from the direct children of parent_page. An empty result
            // is scanned again on the next access, but children added after a successful scan are
            // never picked up.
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
    public List<ui_button_selectable> tab_buttons
    {
        get
        {
            if (_tabs_buttons.Count == 0)
            {
                // GetComponentsInChildren without includeInactive skips tabs whose objects are
                // inactive, and it also includes parent_button itself.
                _tabs_buttons = parent_button.GetComponentsInChildren<ui_button_selectable>().ToList();
            }
            return _tabs_buttons;
        }
    }

    public int page_opened
    {
        get
        {
            // Returns the index of the first active page, or -1 when none is active.
            int c = tab_pages.Count;
            for (int i = 0; i < c; i++)
            {
                if (tab_pages[i].activeSelf)
                {
                    return i;
                }
            }
            return -1;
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
        for (int i = 0; i < c; i++)
        {
            if (allowSwitchOff)
            {
                // Page no opens only if it was inactive, so calling with the open page's index
                // closes it. Every other page is closed, and an out-of-range index closes all.
                bool b = (i == no) && (!tab_pages[i].activeSelf);
                tab_pages[i].SetActive(b);
                tab_buttons[i].selected = b;
            }
            else
            {
                // In this mode an out-of-range index hides every page and leaves every tab
                // interactable.
                bool b = (i == no);
                tab_pages[i].SetActive(b);
                tab_buttons[i].GetComponent<Button>().interactable = !b;
            }
        }
    }
    #region "檢視端連結方程式"
    public void Close_All()
    {
        int c = element_num;
        for (int i = 0; i < c; i++)
        {
            tab_pages[i].SetActive(false);
            tab_buttons[i].selected = false;
        }
    }

    #endregion
    #endregion

    #region "輔助方程式"
    #endregion

}
