/*
 * Pooled entry for one tutorial that shows its localized name, names its GameObject after it and
 * opens that tutorial's popup on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_tutorial_cell : SimplePool_element<data_tutorial_element>
{
    public Candlelight.UI.HyperText text_title;

    public override void Instantiate()
    {
        text_title.text = Data.name.get_language();
        gameObject.name = Data.name;
    }

    public void OnClick()
    {
        ui.ins.popup.Add_tutorial(Data.name);
    }
}
