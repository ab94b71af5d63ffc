/*
 * Lists tutorial groups as pooled cells in ascending order, one for each distinct group number
 * that has a menu-visible tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ui_win_tutorial : ui_win_base
{
    public SimplePool<int> pool_group;
    public GameObject prefab_group;
    public Transform cell_parent;

    private void Awake()
    {
        pool_group = new SimplePool<int>(prefab_group, cell_parent);
    }

    private void OnEnable()
    {
        // Rebuilt on every enable, so data changes appear the next time the window opens.
        var list = data.ins.tutorial.dic.Values.Where(a=>a.menu_visible).OrderBy(a => a.group).Select(a => a.group).Distinct().ToList();
        pool_group.Use_withList(list);
    }
}
