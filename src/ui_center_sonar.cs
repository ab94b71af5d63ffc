/*
 * On each sonar event, plays the pulse animation and spawns one pooled cell for each hidden
 * element in sight. On UI refresh, the reach image is shown while the sonar is active.
 */
using UnityEngine;
using UnityEngine.UI;


public class ui_center_sonar : MonoBehaviour
{
	public Animator animator;
	public RectTransform rectTransform;

	public GameObject prefab_cell;

	public Image img_reach;

	SimplePool<data_hidden_element> pool;

	void Awake()
	{
		game_sonar.Refresh_Sonar += Play;

		pool = new SimplePool<data_hidden_element>(prefab_cell, transform, false);

		Refresher.UI.AddListener(Refresh_UI);
	}

	void Play()
	{
		animator.SetTrigger("play");

		// The list is fetched at the moment of the pulse, so elements entering sight afterwards
		// wait for the next one.
		pool.Use_withList(player.ins.hidden.Get_elements_inSight());
	}

	void Refresh_UI()
	{
		img_reach.gameObject.SetActive(game.ins.sonar.isActive);
	}
}
