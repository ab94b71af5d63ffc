/*
 * Shows journal text split into pages. Open stores the quest, badge state and page zero, then
 * calls Refresh_UI. Refresh_UI reloads the localized title and body and splits the body into
 * pages. It then draws the current page and sets the arrow buttons. While the popup is enabled it
 * listens on Refresher.UI, so each time that event fires the texts are read again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_popup_journal : MonoBehaviour {
  public Text text_title;
  public Text text_contents;
  public Button prev;
  public Button next;
  public Image img_new;
  data_quest_element journal_quest;
  ui_popup.State state;
  int total_page;
  int current_page;
  string title_string;
  string[] paged_content_strings;
  void OnEnable() {
    Refresher.UI.AddListener(Refresh_UI);
  }

  void OnDisable() {
    Refresher.UI.RemoveListener(Refresh_UI);
  }


  public void Open(data_quest_element journal_quest, ui_popup.State state) {
    MyDebug.print(journal_quest.name);
    gameObject.SetActive(true);
    this.journal_quest = journal_quest;
    this.state = state;
    this.current_page = 0;

    Refresh_UI();
  }

  void Refresh_UI() {
    // Before any Open there is no quest, so refresh events are ignored.
    if (journal_quest == null)
      return;

    init_texts();
    refresh_page();

    
    img_new.gameObject.SetActive(state == ui_popup.State.isNew);
  }

  void init_texts() {
    title_string = stringFormat.get_language(journal_quest.name);

    string content = stringFormat.get_language("info_" + journal_quest.name);
    // Pages are separated by "{np}": "A{np}B{np}C" gives three pages. StringSplitOptions.None
    // keeps empty pieces, so a trailing marker adds an empty page.
    paged_content_strings = content.Split((new string[] { "{np}" }), System.StringSplitOptions.None);
    total_page = paged_content_strings.Length;
    // Clamps the page index if a reload produces fewer pages than before.
    current_page = current_page < total_page ? current_page : total_page - 1;
  }

  void refresh_page() {
    setup_title();
    setup_current_page();
    setup_arrow_button_state();
  }

  void setup_title() {
    text_title.text = title_string;
  }

  void setup_current_page() {
    text_contents.text = paged_content_strings[current_page];
  }

  void setup_arrow_button_state() {
    // Arrow state is only managed when both buttons are assigned.
    if (prev == null)
      return;
    if (next == null)
      return;

    if (current_page == 0)
      prev.interactable = false;
    else
      prev.interactable = true;

    if (current_page == total_page - 1)
      next.interactable = false;
    else
      next.interactable = true;
  }

  public void Prev() {
    current_page--;
    // Prev and Next clamp the index to the range 0 to total_page - 1 before redrawing.
    current_page = current_page >= 0 ? current_page : 0;
    refresh_page();
  }

  public void Next() {
    current_page++;
    current_page =
        current_page < total_page ? current_page : total_page - 1;
    refresh_page();
  }
  public void Click_Godmod() {
    godmod.ins.Quest_Dond(journal_quest);
  }
}
