/*
 * Shows the infinite-mode level reached and its reward list. Open stores lv_origin before
 * rebuilding the pooled reward cells, because each cell compares against it when created. The
 * displayed level then counts up to the target in IE_Play. The cells watch lv_now to mark rewards
 * as they are passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ui_popup_infinite : MonoBehaviour {
  public Text text_lv;
  public SimplePool<data_fish_infinite_element.LvRewardPair> pool;
  public Transform pool_parent;
  public GameObject pool_prefab;
  public int lv_origin {
    get; private set;
  }
  public int lv_now { get; private set; }
  int lv_target;
  IEnumerator cor;
  void Awake() {
    pool = new SimplePool<data_fish_infinite_element.LvRewardPair>(pool_prefab, pool_parent, false);
    pool.Use_withList((data.ins.fish.dic["fish_infinite_000"] as data_fish_infinite_element).reward_list);
  }
  public void Open(int lv_origin, int lv_target) {
    this.lv_origin = lv_origin;
    gameObject.SetActive(true);

    // The pool is cleared and refilled on every open so each cell runs Instantiate again against
    // the new lv_origin.
    pool.Destroy_All();
    pool.Use_withList((data.ins.fish.dic["fish_infinite_000"] as data_fish_infinite_element).reward_list);

    if (cor != null) {
      StopCoroutine(cor);
      cor = null;
    }

    lv_now = lv_origin;
    // A target at or below the start level is shown at once with no animation.
    if (lv_target <= lv_now) {
      this.lv_target = lv_now;
      text_lv.text = lv_now.ToString();
    }
    else {
      this.lv_target = lv_target;
      cor = IE_Play();
      StartCoroutine(cor);
    }
  }

  IEnumerator IE_Play() {
    float lv_now_float = lv_now;
    Debug.Log("Now : " + lv_now + ", Target : " + lv_target);
    while (lv_now < lv_target) {
      // Eases toward the target: from 10 to 20 at 60 fps the factor is 0.05, so the first frame
      // reaches 10.5 and still shows 10.
      lv_now_float = Mathf.Lerp(lv_now_float, lv_target, Time.deltaTime * 3);
      // Snapping once within 0.1 guarantees lv_now reaches lv_target and the loop ends.
      if (lv_target - lv_now_float <= 0.1f)
        lv_now_float = lv_target;
      lv_now = (int)lv_now_float;
      text_lv.text = lv_now.ToString();
      Debug.Log("Lv_Now_Float : "+ lv_now_float);
      yield return null;
    }
  }
}
