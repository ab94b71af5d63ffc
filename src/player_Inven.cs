/*
 * Keeps the player's inventory as a list of entries, each holding one item type plus a stack count
 * of extra copies, and moves it to and from the shared player JSON when Refresher raises its Save
 * and Load events. Add puts items in, reusing a stackable entry with room before taking a new
 * slot. Sell and Sell_All turn items into currency, crafting input or a price alert, depending on
 * the place the ship is at, and the Consume overloads take copies back out. The slot limit and the
 * stack limit both come from mastery levels, so they move whenever those levels change. item_list
 * stays null until Load has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON_Ex;

public class player_inven : MonoBehaviour
{
    #region SETTING
    /// <summary>
    /// Slots the inventory has before any mastery_inven levels are added.
    /// </summary>
    const int SIZE_BASE = 6;
    #endregion
    #region VAR
    // 인벤토리 리스트.
    public List<player_inven_element> item_list { get; protected set; }

    // 아이템 자물쇠(자동잠금)
    public bool autolock;
    #endregion
    #region PROPERTY
    public int size_max
    {
        get
        {
            // One extra slot per mastery_inven level, so level 3 gives 6 + 3 = 9 slots. Slots
            // count entries, not copies, so a stacked entry still takes one slot.
            return SIZE_BASE + (int)player.ins.mastery.dic["mastery_inven"];
        }
    }
    public bool isFull
    {
        get
        {
            // Only Add and Godmod_ItemRand consult this. Raising an existing stack never needs a
            // free slot.
            return item_list.Count >= size_max;
        }
    }
    public int stack_max
    {
        get
        {
            // Largest stack value an entry may reach through Add. stack counts extra copies, so a
            // limit of 2 lets one entry hold 3 copies. At 0, every stackable copy takes its own
            // slot.
            return (int)player.ins.mastery.dic["mastery_inven_stack"];
        }
    }
    #endregion
    #region MAIN
    #region FUNC
    private void Awake()
    {
        // Saving and loading are driven entirely by these Refresher events. Nothing in this class
        // calls Save or Load itself.
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }
    public void Load()
    {
        // The list is rebuilt on every load, so entries from an earlier load never carry over.
        item_list = new List<player_inven_element>();
        if(player.ins.json["inven"]["item"] != null)
        {

            for (int i = player.ins.json["inven"]["item"].Count, n = 0; n < i; n++)
            {
                item_list.Add(new player_inven_element(player.ins.json["inven"]["item"][n]));
            }
        }
        // When the save has no autolock value, it defaults to on.
        autolock = true;
        if (player.ins.json["inven"]["autolock"] != null)
        {
            autolock = player.ins.json["inven"]["autolock"].AsBool;
        }
    }
    public void Save()
    {
        // The whole item array is rebuilt and replaces the stored one, so entries removed since
        // the last save disappear from the JSON as well.
        JSONNode array = new JSONArray();
        for (int i = item_list.Count, n = 0; n < i; n++)
        {
            array.Add(item_list[n].json);
        }
        player.ins.json["inven"]["item"] = array;
        player.ins.json["inven"]["autolock"].AsBool = autolock;
    }



    // 아이템 추가 (스택가능 여부, 최대 사이즈).
    public void Add(data_item_element item_add, Vector3? effect_pos, bool isWorldPos = true)
    {
        // Non-stackable items always open a new entry, and fail with an alert when the inventory
        // is full.
        if (!item_add.stackable)
        {
            if (isFull)
            {
                ui.ins.alert.alert("alert_max_item", true);
                return;
            }
            // For a non-stackable item the condition is false, so the new entry starts unlocked.
            // Stackable entries below start locked only while autolock is on.
            item_list.Add(new player_inven_element(item_add, item_add.stackable && autolock));
            if (effect_pos != null)
            {
                ui.Effect(item_add, (Vector3)effect_pos, isWorldPos);
            }
        }
        else
        {
            // Looks for a matching entry whose stack is still below stack_max. When there is none,
            // a new entry is needed and the slot limit applies.
            player_inven_element item_have = Get_first_Stackable(item_add);
            if (item_have == null)
            {
                if (isFull)
                {
                    ui.ins.alert.alert("alert_max_item", true);
                    return;
                }
                item_list.Add(new player_inven_element(item_add, item_add.stackable && autolock));
                if (effect_pos != null)
                {
                    ui.Effect(item_add, (Vector3)effect_pos, isWorldPos);
                }
            }
            else
            {
                // Adds one copy to an existing entry. This path needs no free slot.
                item_have.stack = ++item_have.stack;
                if (effect_pos != null)
                {
                    ui.Effect(item_add, (Vector3)effect_pos, isWorldPos);
                }
            }
        }
    }

    // 아이템 판매.
    public void Sell(player_inven_element item, Vector3? effect_pos, bool isWorldPos)
    {
        // Each branch below handles exactly one unit of the entry. Consume lowers the stack, or
        // drops the entry once it is down to its last copy.
        if (item == null) return;
        // 플레이어의 현재 위치 = "플레이스" 에서.
        data_place_element place_now = player.ins.ship.place_now;
        Debug.Log("player_inven-sell-place_now-type--" + (place_now != null ? place_now.type.ToString() : "null"));
        // At this special place, selling pays mastery currency instead of the item's reward, and
        // uses up one charge of the place.
        if (place_now != null && place_now == player.ins.place.special_002.place)
        {
            player_place_element place = player.ins.place.Get_dic("place_special_002");
            if (place.charge_isReady)
            {
                // Adds up the numbers in the item's reward, multiplies by the configured rate and
                // rounds. A reward sum of 25 at rate 0.3 gives round(7.5) = 8.
                double mastery_num = System.Math.Round((double)item.element.Get_Reward_NumSum * data.ins.setting.place_special_002_rate);

                // Nothing changes until the player confirms the warning dialog. The action then
                // grants the mastery, consumes the item, rerolls the place's random value in [0,
                // 21) (Unity's integer Range excludes the upper bound) and spends the charge.
                System.Action action = () =>
                {
                    player.ins.currency.mastery.Add(mastery_num, effect_pos, isWorldPos);
                    Consume(item);
                    place.Set_Rand_int(0, 21);
                    place.Use_charge();
                    player.ins.record.Add_num("record_place_special_002", 1);
                    Refresher.UI.Invoke();
                };
                ui.ins.warning.Add("warning_place_special_002", "continue", "cancel", action, mastery_num);
            }
            else
            {
                ui.ins.alert.alert("alert_no_charge", true);
            }
        }
        else if (place_now != null && place_now.type == data_place.Type.harbor)
        {
            // Locked entries are refused only here, at a harbor.
            if (item.locked)
            {
                ui.ins.alert.alert("alert_inven_islocked", true);
            }
            else
            {
                // Pays the reward of one copy, not of the whole stack.
                player.ins.currency.Adds(item.element.reward, effect_pos, isWorldPos);
                Consume(item);
                player.ins.record.Add_num("record_item_sold", 1);
                Refresher.UI.Invoke();
            }
        }
        else if(place_now != null && player.ins.place.Get_dic(place_now).craft != null)
        {
            player_craft_element craft = player.ins.craft.Get_element(player.ins.place.Get_dic(place_now).craft);
            if (craft.Need_item(item.element))
            {
                Consume(item);
                craft.Add_item(item.element);
                sound.ins.Play_Sfx("sfx_pop_pos");
                Refresher.UI.Invoke();
            }
            else
            {
                ui.ins.alert.alert("alert_item_notNeed", true);
            }
        }
        else if(place_now != null && place_now.type == data_place.Type.farm)
        {
            // At a farm nothing happens unless tips are turned on in the addon settings.
            if (addon.ins.setting.tip > 0)
            {
                ui.ins.alert.alert("alert_item_needCraft", true);
            }
        }
        else
        {
            // Anywhere else the item is kept, and the alert lists its per-copy price as "quad
            // number" pairs separated by two spaces.
            List<string> strings = new List<string>();
            foreach(CurNumPair rews in item.element.reward)
            {
                strings.Add(string.Format("{0} {1}", rews.currency.quad, rews.num));
            }
            ui.ins.alert.alert("alert_need_harbor_price", true, string.Join("  ", strings.ToArray()));
        }
    }
    // 전체 판매.
    public void Sell_All_Button_Clicked(Vector3? effect_pos, bool isWorldPos)
    {
        // The "intervalport" ad is requested before the sale is attempted. The admob interstitial
        // is shown only when Sell_All reports that items were actually sold.
        UnityEngine.UI.MyAdsManager.Instance.ShowAds(UnityEngine.UI.eMyAdsTypes.INTERSTITIAL, "intervalport");
        if (Sell_All(effect_pos, isWorldPos))
        {
            addon.ins.admob_interstitial.ShowInterstitial();
        }
    }
    public void Sell_All_Autosell(Vector3? effect_pos, bool isWorldPos)
    {
        // Forces the sale whether or not the ship is at a harbor.
        Sell_All(effect_pos, isWorldPos, true);
    }
    private bool Sell_All(Vector3? effect_pos, bool isWorldPos, bool isAutosell = false)
    {
        // 잠기지 않은 아이템 검사.
        List<player_inven_element> items = item_list.Where(i => !i.locked).ToList();
        if (items.Count <= 0)
        {
            ui.ins.alert.alert("alert_no_item", true);
            return false;
        }

        int count = items.Count;

        int num_all = 0;
        List<CurNumPair> list = new List<CurNumPair>();
        for (int i = 0; i < count; i++)
        {
            // Get_Reward_sum already multiplies each reward by the copies in the entry. num_all
            // counts copies, not entries, for the sold-items record.
            list.AddRange(items[i].Get_Reward_sum());
            num_all += items[i].Get_num();
        }


        if (isAutosell || player.ins.ship.isHarbor)
        {
            player.ins.currency.Adds(list, effect_pos, isWorldPos);
            // Takes the sold entries out by set difference. The entries are new objects with no
            // equality override, so only these exact instances go, and locked entries stay.
            item_list = item_list.Except(items).ToList();
            player.ins.record.Add_num("record_item_sold", num_all);
            Refresher.UI.Invoke();
            return true;
        }
        else
        {
            // 가격 변환.
            Dictionary<data_currency_element, double> merge = new Dictionary<data_currency_element, double>();
            foreach(CurNumPair pair in list)
            {
                if (!merge.ContainsKey(pair.currency))
                {
                    merge.Add(pair.currency, pair.num);
                }
                else
                {
                    merge[pair.currency] += pair.num;
                }
            }
            List<string> strings = new List<string>();
            foreach (KeyValuePair<data_currency_element,double> key in merge)
            {
                strings.Add(string.Format("{0} {1}", key.Key.quad, key.Value));
            }
            ui.ins.alert.alert("alert_need_harbor_sum", true, string.Join("  ", strings.ToArray()));
            return false;
        }
    }

    /// <summary>
    /// stack counts extra copies, so stack 0 means the last copy and the entry is removed.
    /// Otherwise one copy is taken off.
    /// </summary>
    public void Consume(player_inven_element item)
    {
        if ((int)item.stack <= 0)
        {
            item_list.Remove(item);
        }
        else
        {
            item.stack = --item.stack;
        }
    }
    public void Consume(ItemNumPair itemNumPair)
    {
        // Does nothing unless the full amount is available, so a request is never partly taken.
        if (!Can_Consume(itemNumPair)) return;
        for (int num = (int)itemNumPair.num; num > 0; num--)
        {
            // Each pass takes one copy from the last matching entry in the list. A request for 3
            // against entries with stacks 0 and 1 (one and two copies) empties the later entry
            // first, then the earlier one.
            Consume(itemNumPair.element);
        }
    }
    public void Consume(data_item_element item)
    {
        // Get_Last returns null when no entry matches, so callers must make sure the item is
        // present first, as the ItemNumPair overload does through Can_Consume.
        Consume(Get_Last(item));
    }
    #endregion
    #region FUNC_SUB
    public bool Can_Consume(ItemNumPair itemNumPair)
    {
        // Compares total copies across all entries of the item, not the count of entries.
        return Get_num(itemNumPair.element) >= itemNumPair.num;
    }
    public bool Can_SellAnyItems()
    {
        return item_list.Where(i => !i.locked).ToList().Count > 0;
    }
    public List<data_item_element> item_list_itemOnly
    {
        get
        {
            return item_list.Select(item => item.element).ToList();
        }
    }
    public player_inven_element Get_Last(data_item_element item)
    {
        // The last match in list order, which is normally the most recently added entry of that
        // item.
        return item_list.Where(i => i.element == item).LastOrDefault();
    }
    public player_inven_element Get_first_Stackable(data_item_element item)
    {
        if (!item.stackable) return null;
        // Returns the first entry with room below stack_max. It returns null for non-stackable
        // items, and also when every matching stack has reached the limit.
        return item_list.Where(i => i.element == item && (int)i.stack < stack_max).FirstOrDefault();
    }
    public int Get_num(data_item_element item)
    {
        // Each entry contributes 1 + stack, so entries with stacks 0 and 2 give 1 + 3 = 4 copies.
        return item_list.Where(i => i.element == item).Select(i => i.Get_num()).ToList().Sum();
    }

    // 디버그 용. 좌표 (0,0) 에 아이템 생성.
    public void Godmod_ItemRand()
    {
        // Only works while god mode is on.
        if (!godmod.ins.isGodmod) return;
        int size = size_max;
        // Tries size_max random items. Add alerts and skips once the slots run out, although
        // stackable picks can still merge into existing entries.
        for (int i = 0; i < size; i++)
        {
            Add(data.ins.item.list[UnityEngine.Random.Range(0, data.ins.item.list.Count)], Vector3.zero, true);
        }
        Refresher.UI.Invoke();
    }
    // 디버그 용. 아이템 리스트 초기화.
    public void Godmod_RemoveAll()
    {
        // Empties the list without granting anything. The change reaches the save only on the next
        // Save event.
        if (!godmod.ins.isGodmod) return;
        item_list.Clear();
        Refresher.UI.Invoke();

    }
    #endregion
    #endregion
}
/// <summary>
/// Is one inventory entry: an item type, a lock flag and a stack value counting the copies beyond
/// the first. It is stored in JSON under the short keys below.
/// </summary>
public class player_inven_element
{
    #region KEY
    public const string KEY_ELEMENT = "e";
    public const string KEY_LOCKED = "l";
    public const string KEY_STACK = "s";
    #endregion
    #region VAR
    public bool locked;
    public data_item_element element;
    /// <summary>
    /// Extra copies beyond the first, kept in an anti-cheat obscured int. 0 means one copy.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt stack;
    #endregion
    #region MAIN
    public player_inven_element(JSONNode json)
    {
        // The item is looked up by the name saved from name_noPrefix in the json property, so the
        // two must stay in step.
        element = data.ins.item.Get_element(json[KEY_ELEMENT].Value, false);
        locked = json[KEY_LOCKED].AsBool;
        stack = json[KEY_STACK].AsInt;
    }
    public player_inven_element(data_item_element item)
    {
        element = item;
        locked = false;
        stack = 0;
    }
    public player_inven_element(data_item_element item, bool locked)
    {
        element = item;
        this.locked = locked;
        stack = 0;
    }
    public player_inven_element(data_item_element item, bool locked, int stack)
    {
        element = item;
        this.locked = locked;
        this.stack = stack;
    }
    #endregion
    #region FUNC
    public void Set_Locked()
    {
        // Flips the lock, so calling it twice leaves the entry as it was.
        locked = !locked;
    }
    #endregion
    #region FUNC_SUB
    public JSONNode json
    {
        get
        {
            JSONNode o = new JSONClass();
            // Saved without its prefix. The JSON constructor resolves it back through Get_element
            // with false as its second argument.
            o[KEY_ELEMENT] = element.name_noPrefix;
            o[KEY_LOCKED].AsBool = locked;
            o[KEY_STACK].AsInt = (int)stack;
            return o;
        }
    }
    // 보상 갯수.
    public List<CurNumPair> Get_Reward_sum()
    {
        List<CurNumPair> curNumPairs = new List<CurNumPair>();
        foreach(CurNumPair pair in element.reward)
        {
            // Scales each reward by the number of copies. A reward of 10 with stack 2 gives 10 × 3
            // = 30.
            CurNumPair curNumPair = new CurNumPair(pair.currency, pair.num * ((int)stack + 1));
            curNumPairs.Add(curNumPair);
        }
        return curNumPairs;
    }
    // 아이템의 수.
    public int Get_num()
    {
        // stack 0 is one copy, so the result is never below 1 for a non-negative stack.
        return 1 + (int)stack;
    }
    #endregion
}
