/*
 * Tracks timed skill buffs, one runtime entry per skill in the data list, holding remaining
 * seconds, boost and auto flags and a boost cooldown. Load and Save move remaining time to and
 * from the player JSON through the Refresher events hooked in Awake. Once the player is loaded,
 * each frame may auto-charge one skill, counts every timer down and regenerates mana, while
 * Charge_skill spends mana and buys potions when short.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

using System.Collections.Generic;
using System.Linq;

public class player_skill : MonoBehaviour {
  /// <summary>
  /// Cap on charged time in seconds, one day; Charge_skill refuses once remaining time exceeds it.
  /// </summary>
  public const double TIME_MAX = 86400;
  public const float BOOST_COOLTIME = 30;
  public Dictionary<data_skill_element, player_skill_element> dic;
  
  float time_mana = 0;
  
  void Awake() {
    Refresher.Save.AddListener(Save);
    Refresher.Load.AddListener(Load);
    Refresher.Initiate.AddListener(Refresh_Initiate);
  }
  void Update() {
    if (!player.isLoaded) return;
    
    Update_Skill();
    Update_Mana();
  }
  
  /// <summary>
  /// time_max_charged gets the same saved value, so rate starts at 1 after loading.
  /// </summary>
  public void Load() {
    dic = new Dictionary<data_skill_element, player_skill_element>();
    foreach (data_skill_element skill in data.ins.skill.list) {
      if (!dic.ContainsKey(skill)) {
        dic.Add(skill, new player_skill_element());
      }
      dic[skill].time_now = player.ins.json["skill"][skill.name_withoutPrefix]["time"].AsDouble;
      dic[skill].time_max_charged = player.ins.json["skill"][skill.name_withoutPrefix]["time"].AsDouble;
    }
  }
  /// <summary>
  /// Only remaining time is persisted; boost, auto and cooldown state are not.
  /// </summary>
  public void Save() {
    foreach (data_skill_element skill in data.ins.skill.list) {
      if (dic.ContainsKey(skill)) {
        player.ins.json["skill"][skill.name_withoutPrefix]["time"].AsDouble = dic[skill].time_now;
      }
    }
  }
  
  /// <summary>
  /// Boost cooldowns are left running.
  /// </summary>
  void Refresh_Initiate() {
    time_mana = 0;
    
    foreach (KeyValuePair<data_skill_element, player_skill_element> item in dic) {
      item.Value.boost_enabled = false;
      item.Value.auto_enabled = false;
    }
  }
  
  void Update_Skill() {
    data_skill_element find = null;
    
    // At full mana, any auto skill under the cap is topped up, least time left first and cheaper
    // on ties; otherwise only auto skills that ran out and are affordable qualify, cheapest first.
    // At most one skill charges per frame.
    if (player.ins.currency.mana.num >= data.ins.currecny.mana.max) find = dic.Where(item => (item.Value.auto_enabled && item.Value.time_now < TIME_MAX)).OrderBy(item => (double)item.Value.time_now).ThenBy(item => Get_mana_need(item.Key)).Select(item => item.Key).FirstOrDefault();
    else find = dic.Where(item => (item.Value.auto_enabled && item.Value.time_now <= 0 && Get_mana_need(item.Key) <= player.ins.currency.mana.num)).OrderBy(item => Get_mana_need(item.Key)).Select(item => item.Key).FirstOrDefault();
    
    if (find != null) Charge_skill(find);

    bool isRefreshUI = false;
    foreach (KeyValuePair<data_skill_element, player_skill_element> item in dic) {
      player_skill_element value = item.Value;
      
      if (value.time_now > 0) {
        // Boost doubles the countdown rate, so a 60 second charge lasts 30 seconds while boosted.
        value.time_now -= Time.deltaTime * (value.boost_enabled ? 2 : 1);
        
        // Clearing time_max_charged marks the charge finished; the UI refreshes once after the
        // loop.
        if (value.time_now <= 0) {
          value.time_now = 0;
          value.time_max_charged = 0;
          isRefreshUI = true;
        }
      }
      if (value.boost_cooltime > 0) {
        value.boost_cooltime -= Time.deltaTime;
      }
    }
    if (isRefreshUI) {
      Refresher.UI.Invoke();
    }
  }
  void Update_Mana() {
    time_mana += Time.deltaTime * player.ins.status.mana_regen;
    // With regen 2 per second and 0.02 second frames the accumulator passes 1 after 26 frames; it
    // then restarts at 0, dropping the excess.
    if (time_mana > 1) {
      player.ins.currency.mana.Add(1);
      time_mana = 0;
      Refresher.UI.Invoke();
    }
  }
  
  public float Get_mult_now(data_skill_element skill) {
    if (dic[skill].isOn) {
      if (dic[skill].boost_enabled == true)
        return Get_mult_withBoost(skill);
      else
        return Get_mult_base(skill);
    }
    return 1;
  }
  public float Get_mult_base(data_skill_element skill) {
    return skill.mult * (1 + player.ins.relic.Get_stat_now("relic_005"));
  }
  public float Get_mult_withBoost(data_skill_element skill) {
    // Base 2, boost_mult_base 0.5, boost_mult 0.1 and boost mastery 3 give 2 × (1 + 0.5 + 0.1 × 2)
    // = 3.4.
    return Get_mult_base(skill) * (1 + ((float)skill.boost_mult_base + ((float)skill.boost_mult * ((int)player.ins.mastery.dic["mastery_skill_boost"] - 1))));
  }
  
  public void Charge_skill(data_skill_element skill) {
    if (dic[skill].time_now > TIME_MAX) {
      ui.ins.alert.alert("alert_skill_max", true);
      return;
    }
    
    int mana_need = Get_mana_need(skill);
    if (!player.ins.currency.mana.Can_Use(mana_need)) {
      // Potions fill the gap in whole units: needing 30 with 12 leaves 18, so at 10 mana per
      // potion 2 are used, mana reaches 32 and 2 remain after the charge.
      double need = mana_need - player.ins.currency.mana.num;
      double potion_need = System.Math.Ceiling(need / data.ins.setting.skill_potion_mana);
      if (!player.ins.currency.potion.Can_Use(potion_need)) {
        ui.ins.alert.alert("alert_no_potion", true);
        return;
      }
      player.ins.currency.mana.Add(data.ins.setting.skill_potion_mana * potion_need);
      player.ins.currency.potion.Use(potion_need);
      sound.ins.Play_Sfx("sfx_drink");
    }
    
    player.ins.currency.mana.Use(mana_need);
    // Charges stack on remaining time, and the new total becomes time_max_charged so rate restarts
    // at 1.
    dic[skill].time_now = dic[skill].time_now + Get_time_add(skill);
    dic[skill].time_max_charged = dic[skill].time_now;
    
    anim.ins.skill.particle_skill.Play();
    sound.ins.Play_Sfx("sfx_fx_skill");
    player.ins.quest.Add_Task(skill.name, 1);
    
    Refresher.UI.Invoke();
  }
  public float Get_time_add(data_skill_element skill) {
    // A 60 second skill with a skin multSum of 0.5 adds 90 seconds.
    return (int)skill.time * (1 + player.ins.skin.Get_Stat(data_skin.Type.skill).multSum);
  }
  public int Get_mana_need(data_skill_element skill) {
    // Each mastery level lowers the cost by one: 50 at level 3 costs 47.
    return (int)skill.need_mana - (int)player.ins.mastery.dic[skill.mastery.name];
  }
  public bool Get_Boost_enabled(data_skill_element skill) {
    if (player.ins.mastery.dic["mastery_skill_boost"] <= 0) return false;
    return true;
  }
  public void Use_Boost(data_skill_element skill) {
    if (!Get_Boost_enabled(skill)) return;
    if (dic[skill].boost_cooltime > 0) {
      ui.ins.alert.alert("alert_skill_boost_notyet", true);
      return;
    }

    // Toggling either way restarts the 30 second cooldown counted down in Update_Skill.
    dic[skill].boost_enabled = !dic[skill].boost_enabled;
    dic[skill].boost_cooltime = BOOST_COOLTIME;
  }

  public bool canAuto {
    get {
      return player.ins.mastery.dic["mastery_skill_auto"] > 0;
    }
  }
  public void Use_Auto(data_skill_element skill) {
    if (!canAuto) return;
    dic[skill].auto_enabled = !dic[skill].auto_enabled;
  }
  public void Use_Potion() {
    if (player.ins.currency.potion.Can_Use(1)) {
      if (!player.ins.currency.mana.isFull) {
        player.ins.currency.potion.Use(1);
        player.ins.currency.mana.Add(data.ins.setting.skill_potion_mana);
        sound.ins.Play_Sfx("sfx_drink");
        Refresher.UI.Invoke();
      }
      else {
        ui.ins.alert.alert("alert_max_mana", true);
      }
    }
    else {
      ui.ins.alert.alert("alert_no_potion", true);
    }
  }
}

public class player_skill_element {
  public ObscuredDouble time_now;
  public double time_max_charged;
  
  public ObscuredBool boost_enabled;
  public ObscuredDouble boost_cooltime;
  
  public bool auto_enabled;
  
  /// <summary>
  /// Fraction of the last charge still remaining.
  /// </summary>
  public float rate { get { return (float)(time_now / time_max_charged); } }
  public bool isOn { get { return time_now > 0; } }
}
