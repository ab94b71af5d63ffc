/*
 * Spawns floating damage numbers at the fish's hit point and reuses their cells. cell_pool holds
 * idle cells and cell_using holds shown ones. Play takes the first idle cell, creating one when
 * none is left, and each cell calls Set_using_to_pool when its animation ends. max limits how many
 * idle cells are kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class ui_fishDmg : MonoBehaviour
{
	public GameObject prefab;
	public RectTransform canvasRect;
	public int max;

	public float power_ver;
	public float power_ver_max;
	public float power_ver_min;
	public float power_hor;

	public float time;

	List<ui_fishDmg_cell> cell_pool = new List<ui_fishDmg_cell>();
	List<ui_fishDmg_cell> cell_using = new List<ui_fishDmg_cell>();



	public void Play(double dmg,bool isCrit)
	{
		// With damage numbers turned off in settings, nothing is shown.
		if(!addon.ins.setting.damage) return;
		
		Vector3 _pos = Vector3.zero;
		// Without a fish prefab the number starts from the world origin.
		if(anim.ins.fish.prefab != null)
		{
			_pos = anim.ins.fish.prefab.pos_hit.position;
		}
 		// Converts to viewport 0..1, scales by canvas size and scale, then offsets by this
 		// transform. Viewport (0.5,0.25) on an 800×600 canvas at scale 1 gives (400,150).
 		_pos = Camera.main.WorldToViewportPoint(_pos);
		_pos.x *= canvasRect.rect.width;	_pos.y *= canvasRect.rect.height;
		_pos *=canvasRect.localScale.x;
		_pos += transform.position;

		GameObject _cell_obj;

		if(cell_pool.Count == 0)
		{
			_cell_obj = Instantiate(prefab);
			_cell_obj.transform.SetParent(transform,false);

			cell_pool.Add(_cell_obj.GetComponent<ui_fishDmg_cell>());
		}

		cell_pool[0].gameObject.SetActive(true);
		// Moving it to the last sibling draws the newest number on top.
		cell_pool[0].transform.SetSiblingIndex(transform.childCount - 1);

		cell_pool[0].Play(dmg,_pos,isCrit);
		cell_using.Add(cell_pool[0]);

		cell_pool.RemoveAt(0);
	}

	public void Set_using_to_pool(ui_fishDmg_cell cell)
	{
		// When enough idle cells are kept, the returned cell is destroyed instead of pooled.
		if(cell_pool.Count >= max)
		{
			cell_using.Remove(cell);
			Destroy(cell.gameObject);
			return;
		}	

		// Cells not in use are ignored, so a repeated return adds no duplicate.
		if(!cell_using.Contains(cell)) return;

		cell_using.Remove(cell);
		cell_pool.Add(cell);
		
		cell.gameObject.SetActive(false);
	}
}
