/*
 * Shows the next VIP reward skin the player does not yet own, chosen by lowest need_days, along
 * with the daily count done and the days still needed. Clicking claims that skin once enough days
 * are done and it is not owned; otherwise it opens the skin's info popup. When every listed skin
 * is owned, the panel and its line image hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ui_win_shop_special_vip_skin : MonoBehaviour
{
    [System.Serializable]
    public class vip_skin
    {
        public int need_days;
        public data_skin_element skin;
    }

    public GameObject panel;
    public Text text_needDate;
    public Text text_daily_done;
    public Button button;
    public Image img_line;
    public Image img_skin;
    public System.Collections.Generic.List<vip_skin> skins;
    public GameObject obj_own;
    public GameObject obj_need;

    vip_skin skin_target;

    private void OnEnable()
    {
        Refresher.UI.AddListener(Refresh_UI);
        if (player.isLoaded)
        {
            Refresh_UI();
        }
    }

    private void OnDisable()
    {
        Refresher.UI.RemoveListener(Refresh_UI);
    }

    public void Refresh_UI()
    {
        // Sorts by need_days and picks the first skin missing from the player's per-type set, and
        // ties keep their list order. For example, needs of 7, 14 and 30 with the 7-day skin owned
        // give the 14-day one.
        skin_target = skins.OrderBy(skin => skin.need_days).ToList().Where(skin => !player.ins.skin.dic[skin.skin.type].Contains(skin.skin)).FirstOrDefault();
        if (skin_target == null)
        {
            panel.SetActive(false);
            img_line.gameObject.SetActive(false);
        }
        else
        {
            panel.SetActive(true);
            img_line.gameObject.SetActive(true);

            text_daily_done.text = "win_shop_special_daily_done".get_language(player.ins.www.daily_date_num);

            img_skin.sprite = skin_target.skin.icon;

            // This check uses the player's flat list, while the target was chosen through the
            // per-type dictionary.
            if (player.ins.skin.list.Contains(skin_target.skin))
            {
                obj_own.SetActive(true);
                obj_need.SetActive(false);
            }
            else
            {
                obj_own.SetActive(false);
                // The need marker shows only while the required days exceed the days done; for
                // example, a need of 14 with 10 done shows "14Day".
                if (skin_target.need_days > player.ins.www.daily_date_num)
                {
                    obj_need.SetActive(true);
                    text_needDate.text = string.Format("{0}<size=12><green>Day</green></size>", skin_target.need_days);
                }
                else
                {
                    obj_need.SetActive(false);
                }
            }
        }
    }

    public void Click()
    {
        // Nothing happens before a target is set or once all skins are owned.
        if (skin_target == null) return;

        if (skin_target.need_days <= player.ins.www.daily_date_num && !player.ins.skin.list.Contains(skin_target.skin))
        {
            // Adds the skin at the button's position, then fires a UI refresh so the panel
            // redraws.
            player.ins.skin.Add(skin_target.skin, button.transform.position);
            Refresher.UI.Invoke();
        }
        else
        {
            ui.ins.popup.Add_Skin(skin_target.skin, ui_popup_skin.State.none);
        }
    }
}
