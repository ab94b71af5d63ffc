/*
 * Runs the alchemy exchange: a free charge or a chosen number of potions is turned into a mastery
 * or gem reward for the picked currency. Play_all rejects a full currency, uses a ready charge
 * directly, and otherwise opens a window that calls back with a potion count. IE_Play locks the
 * buttons, waits through a five-second animation, rechecks the cost, then pays, mails the reward,
 * records, saves and refreshes. The cor field acts as the lock against a second run, and Refresh
 * keeps the charge timer text current through the UI and Sec events.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class prefab_place_special_alchemy : MonoBehaviour
{
    public Transform pos_effect;

    public List<Button> button_play;
    public Text text_time;
    public Animator myAnim;

    data_currency_element cur_target;
    IEnumerator cor;

    public player_place_element myPlace { get { return player.ins.place.dic["place_special_alchemy"]; } }

    public ObscuredInt reward_mastery;
    public ObscuredInt reward_gem;

    /// <summary>
    /// A free charge is paid out as if this many potions were used, so a free run gives the same
    /// reward as 3 potions.
    /// </summary>
    ObscuredInt potion_num_charge = 3;
    int time_left;

    public void Play_all(data_currency_element cur_target)
    {
        this.cur_target = cur_target;

        // The full check comes first, so a full currency stops both the free path and the potion
        // window.
        if (player.ins.currency.Get_dic(cur_target.name).isFull)
        {
            ui.ins.alert.alert("alert_addon_iap_full", true);
            return;
        }

        if (myPlace.charge_isReady)
        {
            this.Play(false, potion_num_charge);
        }
        else
        {
            // The window gets the Play callback and calculate_reward; the potion path only starts
            // when the window calls back with a count.
            ui.ins.window.alchemy.Open(x => { Play(true, x); }, this.calculate_reward);
        }
    }

    void Play(bool use_potion, int potion_count)
    {
        // A non-null cor means a run is still in progress, so a second run is refused with an
        // alert.
        if (cor != null)
        {
            ui.ins.alert.alert("pleasewait", true);
            return;
        }
        this.cor = IE_Play(use_potion, potion_count);
        this.StartCoroutine(cor);
    }

    IEnumerator IE_Play(bool use_potion, int potion_count)
    {
        int count = button_play.Count;
        for (int i = 0; i < count; i++)
        {
            button_play[i].interactable = false;
        }

        // 애니메이션
        myAnim.SetTrigger("play");
        // The cost is checked only after the wait. If the charge is used or the potions are spent
        // during those five seconds, the run ends with the fail alert instead of paying twice.
        yield return new WaitForSeconds(5f);

        bool isOK = false;
        if (use_potion == false)
        {
            // On the free path, the charge must still be ready at this point.
            isOK = this.myPlace.charge_isReady;
        }
        else
        {
            isOK = player.ins.currency.potion.Can_Use(potion_count);
        }

        if (isOK)
        {
            // The reward is computed before the cost is paid, from the same potion_count used for
            // payment.
            List<CurNumPair> list = calculate_reward(potion_count);

            if (use_potion == false)
            {
                this.myPlace.Use_charge();
            }
            else
            {
                player.ins.currency.potion.Use(potion_count);
            }
            player.ins.currency.Adds_Mail(list, this.pos_effect.position, true, stringFormat.get_language("mail_alchemy"));

            // 알림창 출력
            List<string> msg_result = new List<string>();
            // Only the first reward entry is shown in the alert.
            msg_result.Add(string.Format("{0}", list[0].toStringFormat(true)));
            ui.ins.alert.alert("alert_currency_get", true, string.Join("  ", msg_result.ToArray()));

            player.ins.record.Add_num("record_place_special_alchemy", 1);

            // 플레이어 정보 저장 및 UI 갱신

            player.ins.Save();
            // Saving comes before the broadcast, so every UI listener refreshes from the saved
            // state; this component then refreshes its own timer text.
            Refresher.UI.Invoke();
            this.Refresh();

            addon.ins.admob_interstitial.ShowInterstitial();
        }
        else
        {
            ui.ins.alert.alert("alert_special_alchemy_fail", true);
        }

        for (int i = 0; i < count; i++)
        {
            button_play[i].interactable = true;
        }
        // cor is only cleared at the end (or by OnDisable), so the buttons and the block stay in
        // place through the whole run.
        this.cor = null;
        yield break;
    }

    /// <summary>
    /// Example: reward_mastery 10, potion_count 3 and skill_potion_correction 0.2 give 10 × 3 × 1.2
    /// = 36. The int cast binds only to the reward field, so the product passed on is a double. A
    /// currency other than mastery or gem is logged, and an empty list is returned.
    /// </summary>
    List<CurNumPair> calculate_reward(int potion_count)
    {
        List<CurNumPair> list = new List<CurNumPair>();

        if (cur_target == player.ins.currency.mastery.element)
        {
            list.Add(new CurNumPair(cur_target, (int)reward_mastery * potion_count * (1d + data.ins.setting.skill_potion_correction)));
        }
        else if (cur_target == player.ins.currency.gem.element)
        {
            list.Add(new CurNumPair(cur_target, (int)reward_gem * potion_count * (1d + data.ins.setting.skill_potion_correction)));
        }
        else
        {
            MyDebug.print("Wrong Currency");
        }

        return list;
    }

    private void OnEnable()
    {
        Refresher.UI.AddListener(this.Refresh);
        Refresher.Sec.AddListener(this.Refresh);
        this.Refresh();
    }

    private void OnDisable()
    {
        Refresher.UI.RemoveListener(this.Refresh);
        Refresher.Sec.RemoveListener(this.Refresh);
        // Disabling stops a run before its end, where the buttons and the block are released.
        for (int i = 0; i < button_play.Count; i++)
        {
            button_play[i].interactable = true;
        }
        this.cor = null;
    }

    private void Refresh()
    {
        // A positive time left shows a countdown; zero or less shows the localized free-use text.
        this.time_left = myPlace.charge_time_left;

        if (time_left > 0)
        {
            this.text_time.text = stringFormat.sec_toTime(time_left);
        }
        else
        {
            this.text_time.text = stringFormat.get_language("freeuse");
        }
    }

    public void Help()
    {
        ui.ins.popup.Add_tutorial("tutorial_special_alchemy");
    }
}
