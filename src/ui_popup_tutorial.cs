using System.Collections.Generic;
using UnityEngine;
using Candlelight.UI;

/// <summary>
/// Shows tutorial pages, each its own prefab under content. Rank-reached tutorials come one after
/// another in a single popup; with nothing to show the queue entry is dropped at once.
/// </summary>
public class ui_popup_tutorial : MonoBehaviour {
  public HyperText text_title;
  public Transform content;

  List<data_tutorial_element> pages = new List<data_tutorial_element>();
  int page;
  GameObject obj_page;

  public void Open(string code) {
    pages = new List<data_tutorial_element>();
    if (data.ins.tutorial.dic.ContainsKey(code)) {
      pages.Add(data.ins.tutorial.dic[code]);
    }
    Open_Pages();
  }

  public void Open_Rank_Reached(int rank_reached) {
    pages = data.ins.tutorial.Get_Reached_Rank_Tutorial(rank_reached);
    Open_Pages();
  }

  void Open_Pages() {
    if (pages.Count <= 0) {
      ui.ins.popup.Next();
      return;
    }

    gameObject.SetActive(true);
    page = 0;
    Show_Page();
  }

  void Show_Page() {
    if (obj_page != null) Destroy(obj_page);

    data_tutorial_element tutorial = pages[page];
    text_title.text = stringFormat.get_language(tutorial.name);

    GameObject prefab = tutorial.prefab;
    obj_page = null;
    if (prefab != null) {
      obj_page = Instantiate(prefab);
      obj_page.transform.SetParent(content, false);
    }
  }

  /// <summary>
  /// Moves to the next page; after the last one the popup closes.
  /// </summary>
  public void Click_Next() {
    if (page + 1 < pages.Count) {
      page++;
      Show_Page();
    }
    else {
      ui.ins.popup.Next();
    }
  }
}
