using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

/// <summary>
/// One mastery: its level and the price of the next one. A series mastery is bought whole, so it
/// shows the price of all its remaining levels.
/// </summary>
public class ui_win_mastery_cell : SimplePool_element<data_mastery_element>
{
    public Image img_icon;
    public HyperText text_name, text_info, text_lv, text_price;
    public ui_button button_buy;

    int lv_now { get { return player.ins.mastery.dic[Data.name]; } }

    /// <summary>
    /// Example: levels priced 0, 10, 20 at level 1 cost 10 one by one, or 30 for a series.
    /// </summary>
    int price_now
    {
        get
        {
            int lv = lv_now;
            if (!Data.isSeriesLevel) return Data.levels[lv].price;

            int sum = 0;
            for (int i = lv; i < Data.lv_max; i++) sum += Data.levels[i].price;
            return sum;
        }
    }

    public override void Instantiate()
    {
        Refresh();
    }

    void Refresh()
    {
        int lv = lv_now;
        bool isMax = lv >= Data.lv_max;

        img_icon.sprite = Data.icon;
        text_name.text = Data.name.get_language();
        text_info.text = ("info_" + Data.name).get_language();
        text_lv.text = string.Format("Lv.{0} / {1}", lv, Data.lv_max);
        text_price.text = isMax ? "Max" : data.ins.currecny.mastery.toStringFormat(price_now, true);
        button_buy.interactable = !isMax;
    }

    /// <summary>
    /// After a purchase the tutorial of the last level bought is queued, if there is one.
    /// </summary>
    public void Click_Buy()
    {
        int lv = lv_now;
        if (Data.isSeriesLevel)
        {
            // The whole price is checked first, so a series is never left half bought.
            if (!player.ins.currency.mastery.Can_Use(price_now))
            {
                ui.ins.alert.alert("alert_no_mastery", true);
                return;
            }
            while (lv_now < Data.lv_max) player.ins.mastery.Add(Data);
        }
        else
        {
            player.ins.mastery.Add(Data);
        }

        if (lv_now > lv)
        {
            data_tutorial_element tutorial = Data.Get_tutorial(lv_now - 1);
            if (tutorial != null) ui.ins.popup.Add_tutorial(tutorial.name);
        }
    }
}
