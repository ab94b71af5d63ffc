/*
 * Backend for a debug cheat panel. Nearly every action first checks isGodmod, applies a cheat
 * through the player singleton's Godmod_ methods, marks the save with Set_Godmod and often fires
 * Refresher.UI to redraw screens. Several actions are toggles: pressing again undoes the effect.
 * Each of the three multipliers turns a raw slider value into 1 plus that value times its rate.
 */
using System.Linq;
using UnityEngine;

public class godmod : MonoBehaviour
{
    public static godmod ins;
    public string GPGS_ID;
    public string GPGS_NICKNAME;
    /// <summary>
    /// Rates that scale the raw values stored in the three underscore fields.
    /// </summary>
    float time_rate = 300f;
    float speed_rate = 40f;
    float haste_rate = 30f;
    private float _time_mult;
    private float _speed_mult;
    private float _haste_mult;
    public GameObject ui_addon;
    public bool block_unity_ads = false;

    // Functions and Methods
    void Awake()
    {
        // The first instance wins; a later duplicate removes only this component.
        if (ins != null)
            Destroy(this);
        else
            ins = this;
    }

    /// <summary>
    /// True in the editor. In builds it reads Main.ins.BuildOptions, so Main must have run Awake
    /// before this is read.
    /// </summary>
    public bool isGodmod
    {
        get
        {
            return (Application.isEditor || Main.ins.BuildOptions.Godmod);
        }
    }

    public float time_mult
    {
        set
        {
            // Outside godmod the setter stores 0, and the getter returns 1 whatever is stored.
            if (isGodmod)
            {
                _time_mult = value;
                player.ins.setting.Set_Godmod();
            }
            else
                _time_mult = 0f;
        }
        get
        {
            // A raw value of 0.5 gives 1 + 0.5 * 300 = 151.
            return isGodmod
                ? 1f + _time_mult * time_rate
                : 1f;
        }
    }

    public float speed_mult
    {
        set
        {
            if (isGodmod)
            {
                player.ins.setting.Set_Godmod();

                _speed_mult = value;
            }
            else
                _speed_mult = 0f;
        }
        get
        {
            return isGodmod
                ? 1f + _speed_mult * speed_rate
                : 1f;
        }
    }

    public float haste_mult
    {
        set
        {
            if (isGodmod)
            {
                player.ins.setting.Set_Godmod();

                _haste_mult = value;
                // Applies the derived getter value, not the raw one: a raw 0.1 sets Time.timeScale
                // to 1 + 0.1 * 30 = 4, and a raw 0 restores 1.
                Time.timeScale = haste_mult;
            }
            else
                _haste_mult = 0f;
        }
        get
        {
            return isGodmod
                ? 1f + _haste_mult * haste_rate
                : 1f;
        }
    }

    public void Set_Rank(int rank)
    {
        if (!isGodmod)
            return;

        player.ins.character.Godmod_Set_Rank(rank);
        player.ins.setting.Set_Godmod();
    }

    /// <summary>
    /// Maxes the character level and rod, every turret in the settings table, the pet, all places
    /// and all enhancements; Set_BaseLvMax does the same steps except enhancements.
    /// </summary>
    public void Set_AllLvMax()
    {
        if (!isGodmod)
            return;

        player.ins.character.Godmod_Set_Lv_Max();
        player.ins.character.Godmod_Rod_Max();

        for (int i = 0; i < data.ins.setting.turret.Length; i++)
            player.ins.turret[i].Godmod_LvMax();

        player.ins.pet.Godmod_Lv_Max();
        player.ins.place.Godmod_LvAll();
        player.ins.enhance.Godmod_AllMax();
        player.ins.setting.Set_Godmod();

        Refresher.UI.Invoke();
    }

    public void Set_BaseLvMax()
    {
        if (!isGodmod)
            return;

        player.ins.character.Godmod_Set_Lv_Max();
        player.ins.character.Godmod_Rod_Max();

        for (int i = 0; i < data.ins.setting.turret.Length; i++)
            player.ins.turret[i].Godmod_LvMax();

        player.ins.pet.Godmod_Lv_Max();
        player.ins.place.Godmod_LvAll();
        player.ins.setting.Set_Godmod();

        Refresher.UI.Invoke();
    }

    /// <summary>
    /// Runs the same steps as Set_AllLvMax, in the same order.
    /// </summary>
    public void Set_AllLvMax_Over()
    {
        if (!isGodmod)
            return;

        player.ins.character.Godmod_Set_Lv_Max();
        player.ins.character.Godmod_Rod_Max();

        for (int i = 0; i < data.ins.setting.turret.Length; i++)
            player.ins.turret[i].Godmod_LvMax();

        player.ins.pet.Godmod_Lv_Max();
        player.ins.place.Godmod_LvAll();
        player.ins.enhance.Godmod_AllMax();
        player.ins.setting.Set_Godmod();

        Refresher.UI.Invoke();
    }

    public void Add_Currency(data_currency_element currency)
    {
        if (!isGodmod)
            return;

        // Toggles the currency: a full balance is spent by its whole current amount; otherwise it
        // is filled to the maximum.
        player_currency_element element = player.ins.currency.Get_dic(currency.name);
        if (element.isFull)
            element.Use((double)element.num);
        else
            element.Godmod_GetMax();

        player.ins.setting.Set_Godmod();
        Refresher.UI.Invoke();
    }

    public void Add_Currency_Event()
    {
        if (!isGodmod)
            return;

        // With no events list nothing happens. Otherwise the first event that carries a currency
        // is used, and if no event carries one nothing changes, not even the godmod mark.
        if (addon.ins.www.events == null)
            return;

        // get First Event's currency
        data_currency_element currency = addon.ins.www.events.Where(events => events.currency != null).Select(events => events.currency).FirstOrDefault();

        // if there's any event currency
        if (currency != null)
        {
            // Same fill-or-spend toggle as Add_Currency.
            player_currency_element element = player.ins.currency.Get_dic(currency.name);
            if (element.isFull)
                element.Use((double)element.num);
            else
                element.Godmod_GetMax();

            player.ins.setting.Set_Godmod();
            Refresher.UI.Invoke();
        }
    }

    public void Add_ItemRand()
    {
        if (!isGodmod)
            return;

        player.ins.inven.Godmod_ItemRand();
        player.ins.setting.Set_Godmod();
    }

    public void Remove_ItemAll()
    {
        if (!isGodmod)
            return;

        player.ins.inven.Godmod_RemoveAll();
        player.ins.setting.Set_Godmod();
    }

    public void Admob_off()
    {
        if (!isGodmod)
            return;

        player.ins.setting.Set_RemoveAD();
        player.ins.setting.Set_Godmod();
    }

    public void Admon_on()
    {
        if (!isGodmod)
            return;

        // Shows an AdMob ad; Admob_off instead flags ads as removed in the player settings.
        addon.ins.admob.Show();
        player.ins.setting.Set_Godmod();
    }

    public void Set_AllFish()
    {
        if (!isGodmod)
            return;

        player.ins.fish.Godmod_AllFish();
        player.ins.setting.Set_Godmod();
        Refresher.UI.Invoke();
    }

    public void Set_AllSkin()
    {
        if (!isGodmod)
            return;

        player.ins.skin.Godmod_AllSkin();
        player.ins.setting.Set_Godmod();
        Refresher.UI.Invoke();
    }
    public void Set_AllCraft()
    {
        if (!isGodmod)
            return;

        player.ins.craft.Godmod_All();
        player.ins.setting.Set_Godmod();
        Refresher.UI.Invoke();
    }

    public void Hide_AddonUI()
    {
        if (!isGodmod)
            return;

        // Each call flips the add-on UI object between active and inactive.
        ui_addon.SetActive(!ui_addon.activeSelf);
        player.ins.setting.Set_Godmod();
    }

    public void Fish_OnePunch()
    {
        if (!isGodmod)
            return;

        // Deals the fish's whole remaining life as a single critical hit.
        game.ins.Fight_Attack(game.ins.life_left, true);
        player.ins.setting.Set_Godmod();
    }

    public void Quest_Dond(data_quest_element quest)
    {
        if (!isGodmod)
            return;

        player.ins.quest.Godmod_TaskDone(quest);
        player.ins.setting.Set_Godmod();
    }

    public void Quest_All()
    {
        if (!isGodmod)
            return;

        player.ins.quest.Godmod_QuestAll();
        player.ins.setting.Set_Godmod();
    }

    public void Show_Ads()
    {
        if (!isGodmod)
            return;

        player.ins.setting.Set_Godmod();
        addon.ins.ads.Debug_Show();
    }

    public void Block_Unity_Ads_Clicked()
    {
        if (!isGodmod)
            return;

        player.ins.setting.Set_Godmod();

        // Flips the flag on each click, after the godmod mark is set.
        block_unity_ads = !block_unity_ads;
    }

    /// <summary>
    /// Not gated by isGodmod; the player reset runs only if the warning dialog is agreed to.
    /// </summary>
    public void Reset_Data()
    {
        ui.ins.warning.Add("Reset?",
            "agree",
            "cancel",
            ()=> player.ins.Reset()
            );
    }

    public void Craft_Full()
    {
        if (!isGodmod)
            return;

        player.ins.setting.Set_Godmod();

        // Fills the craft attached to the ship's current place only when the place, its craft
        // entry and the matching player craft all exist; otherwise only the godmod mark is set.
        data_place_element place = player.ins.ship.place_now;
        if (place != null && player.ins.place.Get_dic(place).craft != null)
        {
            player_craft_element craft = player.ins.craft.Get_element(player.ins.place.Get_dic(place).craft);
            if (craft != null)
            {
                craft.Godmod_Full();
                Refresher.UI.Invoke();
            }
        }
    }

    public void Mastery_Max()
    {
        if (!isGodmod)
            return;

        player.ins.setting.Set_Godmod();

        var keys = data.ins.mastery.dic.Keys;

        // Toggle: if any mastery differs from its level count, every key is set to that count; if
        // all already match, every key drops to 0.
        if (!is_mastery_max())
            foreach (var key in keys)
                player.ins.mastery.dic[key] = data.ins.mastery.dic[key].levels.Length;
        else
            foreach (var key in keys)
                player.ins.mastery.dic[key] = 0;       

        Refresher.UI.Invoke();
    }

    /// <summary>
    /// True only when every key in the data table has a player value equal to its level count; an
    /// empty table counts as max.
    /// </summary>
    private bool is_mastery_max()
    {
        var keys = data.ins.mastery.dic.Keys;
        foreach (var key in keys)
            if (player.ins.mastery.dic[key] != data.ins.mastery.dic[key].levels.Length)
                return false;

        return true;
    }

    public void Relic_Max()
    {
        if (!isGodmod)
            return;

        player.ins.setting.Set_Godmod();
        // Same toggle for relics: all are raised to max unless every one already is, in which case
        // all are reset.
        if (!is_relic_max())
            foreach (var item in player.ins.relic.list)
                item.godmod_set_max_level();
        else
            foreach (var item in player.ins.relic.list)
                item.godmod_reset_level();

        Refresher.UI.Invoke();
    }

    private bool is_relic_max()
    {
        foreach (var item in player.ins.relic.list)
            if (!item.isLvMax)
                return false;

        return true;
    }

    /// <summary>
    /// The toggle below is not gated by isGodmod.
    /// </summary>
    public bool show_map_charge_time { get; private set; }
    public void Toggle_Show_Map_Charge_Time()
    {
        show_map_charge_time = !show_map_charge_time;
    }

    public void reset_player_pref()
    {
        // Deletes every PlayerPrefs key and is not gated by isGodmod.
        PlayerPrefs.DeleteAll();
    }
}
