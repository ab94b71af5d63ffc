/*
 * Pooled group header with its own pool of tutorial entries. Instantiating it sets the group title
 * and fills the inner pool with that group's menu-visible tutorials, sorted by order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ui_win_tutorial_group : SimplePool_element<int>
{
    public SimplePool<data_tutorial_element> pool;
    public GameObject prefab;
    public Transform parent;
    public Text text_title;

    private void Awake()
    {
        pool = new SimplePool<data_tutorial_element>(prefab, parent);
    }

    public override void Instantiate()
    {
        gameObject.name = Data.ToString();

        // The key zero-pads the group number to two digits, so 3 gives tutorialgroup_03.
        text_title.text = string.Format("tutorialgroup_{0:00}", Data).get_language();

        var list = data.ins.tutorial.dic.Values.Where(a => a.group == Data).Where(a => a.menu_visible).OrderBy(a => a.order).ToList();
        pool.Use_withList(list);
    }
}
