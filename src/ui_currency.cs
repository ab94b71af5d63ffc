/*
 * Renders one currency amount into a Text, in one of two modes chosen by update. With update set,
 * Update eases the shown number toward the player's current amount each frame, so changes count up
 * or down. Otherwise the component listens to Refresher.UI while enabled and redraws the exact
 * amount on each refresh. Draw builds the string, optionally wrapped in a tag named after the
 * currency and followed by a smaller " / max" part.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ui_currency : MonoBehaviour
{
    #region "常數"
    #endregion
    #region "屬性"
    public data_currency_element currency;
    public bool update;
    public bool withMax;
    public bool withColor;
    double num_now;
    StringBuilder sb;
    #endregion
    #region "檢視端連結"
    public Text text_currency;
    #endregion
    #region "事件"
    #endregion
    #region "事件方程式"
    private player_currency_element player_cur
    {
        get
        {
            return player.ins.currency.Get_dic(currency.name);
        }
    }

    private void Awake()
    {
        num_now = 0;
        // Drawing 0 in Awake fills the text before any player data is available.
        Draw(num_now);
    }
    private void OnEnable()
    {
        if (update)
        {
            if (player.isLoaded)
            {
                // On enable in update mode, the display jumps straight to the current amount
                // instead of animating from a stale value.
                num_now = player_cur.num;
                Draw(num_now);
                return;
            }
        }
        else
        {
            Refresher.UI.AddListener(Refresh_UI);
            if (player.isLoaded)
            {
                Refresh_UI();
            }
        }
    }
    private void OnDisable()
    {
        if (update)
        {
            return;
        }
        Refresher.UI.RemoveListener(Refresh_UI);
    }
    #region "檢視端連結方程式"
    private void Refresh_UI()
    {
        if (update)
        {
            return;
        }
        Draw((double)player_cur.num);
    }
    #endregion
    private void Update()
    {
        if (!player.isLoaded)
        {
            return;
        }
        if (update)
        {
            double num_now2 = player_cur.num;
            if (num_now != num_now2)
            {
                float dt = Time.deltaTime;
                // The floor of 0.001 keeps the count converging even when Time.deltaTime is zero,
                // such as while time is paused.
                if (dt <= 0.001f)
                {
                    dt = 0.001f;
                }
                // The shown value blends toward the real amount by a factor of dt·5 each frame,
                // and the text is redrawn every frame until the two match exactly.
                num_now = Mathd.Lerp(num_now, num_now2, dt * 5);
                // Any value below 0.01, negatives included, is shown as exactly 0.
                if(num_now<0.01f)
                {
                    num_now = 0;
                }
                Draw(num_now);
            }
        }
    }
    #endregion
    #region "輔助方程式"
    private void Draw(double num)
    {
        sb = new StringBuilder();
        if (withColor)
        {
            sb.Append(string.Format("<{0}>", currency.name_withoutPrefix));
        }
        sb.Append(currency.toStringFormat(num, false));
        if (withMax)
        {
            // The max part uses rich-text size at three quarters of the font size, for example
            // fontSize 40 gives size=30.
            sb.Append(string.Format("<size={1}> / {0}</size>",currency.toStringFormat(currency.max,false),Mathf.RoundToInt(text_currency.fontSize / 4f * 3f)));
        }
        if (withColor)
        {
            sb.Append(string.Format("</{0}>", currency.name_withoutPrefix));
        }
        text_currency.text = sb.ToString();
    }
    #endregion

}
