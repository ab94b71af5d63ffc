/*
 * Skin collection window with one tab button per skin type. The selected type's skins are listed
 * through a pool, owned ones first and then by name, followed by a total stat line. Switching to a
 * type whose stat says it cannot be used is refused with an alert. The current type is kept across
 * disable and reapplied on enable, and the list redraws on each UI refresh event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;

public class ui_win_skin : ui_win_base
{
    public List<Button> buttons = new List<Button>();

    public Text text_info;
    /// <summary>
    /// Created in Awake so it exists before OnEnable uses it.
    /// </summary>
    SimplePool<data_skin_element> pool;
    public GameObject cell_prefab;
    public Transform cell_parent;
    public CanvasGroup cell_parent_canvas;
    data_skin.Type type;

    private void Awake()
    {
        pool = new SimplePool<data_skin_element>(cell_prefab, cell_parent);
    }

    private void OnEnable()
    {
        Refresher.UI.AddListener(Refresh_UI);
        if (player.isLoaded)
        {
            // If the stored type is not usable, Set_Type alerts and returns, and the next call
            // still redraws with that stored type.
            Set_Type(this.type);
            Refresh_UI();
        }
    }

    private void OnDisable()
    {
        Refresher.UI.RemoveListener(Refresh_UI);
    }

    /// <summary>
    /// Int overload for UI events, and the value is cast to the enum without a range check.
    /// </summary>
    public void Set_Type(int num)
    {
        Set_Type((data_skin.Type)num);
    }
    public void Set_Type(data_skin.Type type)
    {
        if (!player.ins.skin.Get_Stat(type).canUse())
        {
            ui.ins.alert.alert("alert_skin_notyet");
            return;
        }
        this.type = type;
        sound.ins.Play_Sfx("sfx_paper_pos");
        Refresh_UI();
    }

    void Refresh_UI()
    {
        int type = (int)this.type;
        for (int i = 0, iMax = buttons.Count; i < iMax; i++)
        {
            // Button index i stands for enum value i, so the buttons must be ordered like
            // data_skin.Type, and the active type's button is made non-interactable.
            buttons[i].interactable = (type != i);

            var cg = buttons[i].GetComponent<CanvasGroup>();
            if (cg != null)
            {
                if (player.ins.skin.Get_Stat((data_skin.Type)i).canUse())
                {
                    cg.alpha = 1;
                    cg.interactable = true;
                }
                else
                {
                    // Unusable types are dimmed to 10% opacity and blocked through their
                    // CanvasGroup.
                    cg.alpha = 0.1f;
                    cg.interactable = false;
                }
            }
        }

        // OrderByDescending on a bool puts owned skins (true) first, then ThenBy sorts each group
        // by name.
        var list = data.ins.skin.list.Where(el => el.type == this.type).OrderByDescending(el => player.ins.skin.dic[this.type].Contains(el)).ThenBy(el => el.name).ToList();

        pool.Use_withList(list);

        text_info.text = "total".get_language() + " : ";
        text_info.text += player.ins.skin.Get_Stat(this.type).multSum_toString();
    }

    void Refresh_Parent()
    {
        if (cor != null)
            StopCoroutine(cor);
        cor = IE_Refresh_Parent();
        StartCoroutine(cor);
    }

    IEnumerator cor;
    IEnumerator IE_Refresh_Parent()
    {
        cell_parent_canvas.alpha = 0;
        yield return new WaitForSeconds(0.1f);
        while (cell_parent_canvas.alpha < 1)
        {
            cell_parent_canvas.alpha += Time.deltaTime * 3f;
            yield return null;
        }
    }
}
