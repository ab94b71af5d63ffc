/*
 * Sets Animator bool, int and float parameters at the end of the frame and remembers the latest
 * value per name in three dictionaries. Each setter records its value at once and starts its own
 * delayed coroutine. When the object is enabled again, the remembered values are replayed at the
 * end of that frame, so parameters set earlier are put back on the Animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Animator_paramSetter : MonoBehaviour
{
	Animator _myAnim;
	Dictionary<string, bool> dic_bool = new Dictionary<string, bool>();
	Dictionary<string, int> dic_int = new Dictionary<string, int>();
	Dictionary<string, float> dic_float = new Dictionary<string, float>();

	/// <summary>
	/// Looked up on first use and cached; RequireComponent keeps an Animator on this object.
	/// </summary>
	Animator myAnim
    {
		get
        {
			if(_myAnim == null)
            {
				_myAnim = GetComponent<Animator>();
            }

			return _myAnim;
        }
    }

	private void OnEnable()
    {
		StartCoroutine(Enabler());
    }
	
	IEnumerator Enabler()
    {
		yield return new WaitForEndOfFrame();

		if (dic_bool.Count > 0)
        {
			foreach (var item in dic_bool)
            {
				myAnim.SetBool(item.Key, item.Value);
			}
        }

		if (dic_float.Count > 0)
        {
			foreach (var item in dic_float)
			{
				myAnim.SetFloat(item.Key, item.Value);
			}
		}

		if (dic_int.Count > 0)
        {
			foreach (var item in dic_int)
			{
				myAnim.SetInteger(item.Key, item.Value);
			}
		}
	}

	public void Set_bool(string key, bool b)
    {
		StartCoroutine(Anim_Set_bool(key, b));

		// Overwrites an existing name instead of adding it again, since Dictionary.Add throws on a
		// duplicate key.
		if (dic_bool.ContainsKey(key))
        {
			dic_bool[key] = b;
        }
		else
        {
			dic_bool.Add(key, b);
        }
    }

	IEnumerator Anim_Set_bool(string key, bool b)
	{
		yield return new WaitForEndOfFrame();
		myAnim.SetBool(key, b);
	}

	public void Set_int(string key, int i)
	{
		StartCoroutine(Anim_Set_int(key, i));

		if (dic_int.ContainsKey(key))
		{
			dic_int[key] = i;
		}
		else
		{
			dic_int.Add(key, i);
		}
	}

	IEnumerator Anim_Set_int(string key, int i)
	{
		yield return new WaitForEndOfFrame();
		myAnim.SetInteger(key, i);
	}

	public void Set_float(string key, float f)
	{
		StartCoroutine(Anim_Set_float(key, f));

		if (dic_float.ContainsKey(key))
		{
			dic_float[key] = f;
		}
		else
		{
			dic_float.Add(key, f);
		}
	}

	IEnumerator Anim_Set_float(string key, float f)
	{
		yield return new WaitForEndOfFrame();
		myAnim.SetFloat(key, f);
	}
}
