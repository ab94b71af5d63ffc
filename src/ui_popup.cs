/*
 * Queues popups and shows them one at a time. Each Add method wraps an Open call on one of the
 * child popups in an Action and appends it to list. Play then restarts the IE_Play coroutine.
 * IE_Play waits until the player data is loaded and hides every popup. It then invokes the last
 * entry in the list, so the newest request is shown first, and waits until Next removes that
 * entry. Because each add restarts the coroutine, a new request replaces the one on screen. The
 * earlier entry stays in the list and reappears once the newer one is dismissed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
public class ui_popup : MonoBehaviour {
  public ui_popup_fish fish;
  public ui_popup_skin skin;
  public ui_popup_lv lv;
  public ui_popup_rank rank;
  public ui_popup_tutorial tutorial;
  public ui_popup_quest quest;
  public ui_popup_journal journal;
  public ui_popup_preview preview;
  public ui_popup_legend legend;
  public ui_popup_parallel parallel;
  public ui_popup_infinite infinite;
  public bool isPlaying { get; private set; }
  /// <summary>
  /// Pending popup openers; the end of the list is the one shown, and Next removes it.
  /// </summary>
  public List<Action> list = new List<Action>();
  IEnumerator coroutine;
  /// <summary>
  /// Set by Next to release IE_Play from waiting on the current popup.
  /// </summary>
  bool next;
  void Add(Action action_open) {
    Debug.Log("***ui_popoup--add-" + action_open);
    // A null action is dropped without starting playback.
    if (action_open == null) return;
    list.Add(action_open);
    Play();
  }
  public void Add_lv(int lv) {
    Debug.Log("***ui_popoup--Add_lv-" + lv);

    Add(() => { this.lv.Open(lv); });
  }
  public void Add_Rank(int target_rank) {
    Debug.Log("***ui_popoup--Add_Rank-" + target_rank);
    Add(() => { rank.Open(target_rank); });
  }
  public void Add_Skin(data_skin_element skin, ui_popup_skin.State state) {
    Debug.Log("***ui_popoup--Add_Skin-" + skin);
    Add(() => { this.skin.Open(skin, state); });
  }
  public void Add_Previes(data_skin_element skin) {
    Debug.Log("***ui_popoup--Add_Previes-" + skin);
    Add(() => { this.preview.Open(skin); });
  }
  public void Add_Fish(data_fish_element fish, State isNew, int lv) {
    Debug.Log("***ui_popoup--Add_Fish-" + lv);
    Add(() => { this.fish.Open(fish, isNew, lv); });
  }
  public void Add_legend(double amber_num, Vector3 effect_pos) {
    Debug.Log("***ui_popoup--Add_legend-" + amber_num);
    Add(() => { this.legend.Open(amber_num, effect_pos); });
  }
  public void Add_parallel(int difficulty) {
    Debug.Log("***ui_popoup--Add_parallel-" + difficulty);
    Add(() => { this.parallel.Open(difficulty); });
  }
  public void Add_Quest(data_quest_element quest, State state) {
    Debug.Log("***ui_popoup--Add_Quest-");
    // Journal-type quests open in the paged journal popup; every other quest type uses the quest
    // popup.
    if (quest.info_type == data_quest.Type.journal)
      Add(() => { this.journal.Open(quest, state); });
    else
      Add(() => { this.quest.Open(quest, state); });
  }
  public void Add_tutorial(string code) {
    Debug.Log("***ui_popoup--Add_tutorial-" + code);
    if (string.IsNullOrEmpty(code))
      return;
    // Appends directly instead of going through Add, after rejecting null or empty codes.
    list.Add(() => { tutorial.Open(code); });
    Play();
  }
  public void Add_Rankup_Tutorial(int rank_reached) {
    Debug.Log("***ui_popoup--Add_Rankup_Tutorial-" + rank_reached);
    list.Add(() => { tutorial.Open_Rank_Reached(rank_reached); });
    Play();
  }
  public void Add_infinite(int lv_origin, int lv_target) {
    Debug.Log("***ui_popoup--Add_infinite-" + lv_origin);
    Add(() => {
      this.infinite.Open(lv_origin, lv_target);
    });
  }
  IEnumerator IE_Play() {
    Debug.Log("***ui_popoup--IE_Play-");
    while (!player.isLoaded)
      yield return null;
    // The extra frame after loading is done before anything is closed or opened.
    yield return null;
    isPlaying = true;
    int count;
    while ((count = list.Count) > 0) {
      CloseAll();
      next = false;
      // The entry is only invoked here, not removed; it stays last until Next takes it out, so a
      // restart shows it again.
      list[count - 1].Invoke();
      while (!next)
        yield return null;
    }
    CloseAll();
    isPlaying = false;
    coroutine = null;
  }
  void Play() {
    Debug.Log("***ui_popoup--Play-");
    // Stopping the running coroutine means only one IE_Play loop ever drives the queue.
    if (coroutine != null)
      StopCoroutine(coroutine);
    coroutine = IE_Play();
    StartCoroutine(coroutine);
  }
  public void Next() {
    Debug.Log("***ui_popoup--Next-");
    // With no coroutine running there is no queued popup to advance, so Next just hides
    // everything.
    if (coroutine != null) {
      int count = list.Count;
      if (count > 0)
        list.RemoveAt(count - 1);
      next = true;
    } else
      CloseAll();
  }
  void CloseAll() {
    Debug.Log("***ui_popoup--CloseAll-");
    fish.gameObject.SetActive(false);
    skin.gameObject.SetActive(false);
    lv.gameObject.SetActive(false);
    rank.gameObject.SetActive(false);
    tutorial.gameObject.SetActive(false);
    quest.gameObject.SetActive(false);
    journal.gameObject.SetActive(false);
    preview.gameObject.SetActive(false);
    parallel.gameObject.SetActive(false);
    legend.gameObject.SetActive(false);
    infinite.gameObject.SetActive(false);
  }
  /// <summary>
  /// Badge state passed to the fish, quest and journal popups: isNew and isUp each enable their own
  /// marker.
  /// </summary>
  public enum State {
    none,
    isNew,
    isUp,
  }
}
