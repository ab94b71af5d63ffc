/*
 * Keeps a stack of inactive instances of one prefab and a list of active ones, each carrying a
 * SimplePool_element<T> that holds a data value. Add_Use pops an element, or instantiates one when
 * the stack is empty, activates it under the current parent and hands it the data. Destroy
 * deactivates an element and pushes it back onto the stack. Use_withList brings the active set in
 * line with a data list: it releases elements whose data vanished, refreshes the survivors, adds
 * new ones, then orders siblings to match the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

public class SimplePool<T> {
    GameObject prefab;
    Transform parent;
    bool worldPositionStays;

    public SimplePool(GameObject prefab, Transform parent, bool worldPositionStays = false)
    {
        this.prefab = prefab;
        this.parent = parent;
        this.worldPositionStays = worldPositionStays;
    }

    /// <summary>
    /// Inactive elements ready for reuse; Add_Pool fills it and Destroy pushes elements back.
    /// </summary>
    Stack<SimplePool_element<T>> element_pool = new Stack<SimplePool_element<T>>();
    /// <summary>
    /// Active elements in insertion order, or in list order after Use_withList.
    /// </summary>
    public List<SimplePool_element<T>> element_using = new List<SimplePool_element<T>>();

	void Add_Pool(int num) {
		for (int i = 0; i < num; i++)
			Add_Pool ();
	}
    void Add_Pool()
    {
        // The prefab must carry a SimplePool_element of the same T, otherwise this throws.
        SimplePool_element<T> element = Object.Instantiate(prefab).GetComponent<SimplePool_element<T>>();
        if (element == null)
            throw new System.Exception("NO COMPONENT!!!!");
        // The back reference lets the element's own Destroy return it to this pool.
        element.pool_parent = this;
        element.gameObject.SetActive(false);

		element.transform.SetParent(parent, worldPositionStays);
        element_pool.Push(element);
    }
    public void Add_Use(int num, T data)
    {
        for (int i = 0; i < num; i++)
            Add_Use(data);
    }

    public void Add_Use(T data)
    {
        // The pool grows by one on demand, so taking an element never fails for lack of stock.
        if (element_pool.Count <= 0)
            Add_Pool();

        SimplePool_element<T> element = element_pool.Pop();
        element.gameObject.SetActive(true);
		// Moving the element to the end of the sibling list makes new items appear after existing
		// ones.
		element.transform.SetAsLastSibling();
		// The parent may have changed through Use_withList or Change_parent since this element was
		// pooled.
		if (element.transform.parent != parent)
			element.transform.SetParent(parent, worldPositionStays);
        // Sets Data, then calls the virtual refresh hook.
        element.Instantiate(data);

        element_using.Add(element);
    }

    public void Use_withList(List<T> datas)
    {
        Use_withList(datas, parent);
    }
    public void Use_withList(List<T> datas, Transform parent)
    {
        // The given parent replaces the stored one for this and all later placements.
        this.parent = parent;

		if (datas == null) {
			Destroy_All ();
			return;
		}

        // Example: active data [A,B,C] and new list [B,D] give datas_toRemove A and C, and
        // datas_toAdd [D]. Except yields distinct values, so a value repeated in datas is added
        // only once.
        List<T> datas_using = element_using.Select(element => element.Data).ToList();
		IEnumerable<T> datas_toRemove = datas_using.Except(datas);
		List<T> datas_toAdd = datas.Except (datas_using).ToList();

		List<SimplePool_element<T>> elementsToRemove =
            element_using.Where(element => datas_toRemove.Contains(element.Data)).ToList();

        int count;
        count = elementsToRemove.Count();
        // Destroy removes from element_using, so the loop runs over the separate elementsToRemove
        // copy.
        for (int i = 0; i < count; i++)
            Destroy(elementsToRemove[i]);
		
		count = element_using.Count;
		// Survivors get the parameterless refresh, so Data stays the same, and are reparented if
		// needed.
		for (int i = 0; i < count; i++) {
			element_using [i].Instantiate ();
			if (element_using [i].transform.parent != parent)
				element_using[i].transform.SetParent(parent, worldPositionStays);
		}

		// New elements are added after the refresh loop, so each gets only Instantiate(data).
		count = datas_toAdd.Count();
        for (int i = 0; i < count; i++)
            Add_Use(datas_toAdd[i]);

		// OrderBy is stable and sorts by each element's first index in datas. In the example the
		// result is B then D, at sibling indices 0 and 1.
		element_using = element_using.OrderBy (element => datas.IndexOf (element.Data)).ToList ();
		count = element_using.Count;
		for (int i = 0; i < count; i++) {
			element_using [i].transform.SetSiblingIndex (i);
		}
    }

	public void Change_parent(Transform parent) {
		this.parent = parent;
    
        // Elements are reparented in their current sibling order, so their relative order is kept
        // under the new parent.
        List<SimplePool_element<T>> elements =
            element_using.OrderBy(element => element.transform.GetSiblingIndex()).ToList();
	    int count = elements.Count;
		for (int i = 0; i < count; i++)
			if (elements [i].transform.parent != parent)
				elements [i].transform.SetParent (parent, worldPositionStays);
	}

	public void Destroy(int num) {
		for (int i = 0; i < num; i++)
			Destroy ();
	}
    /// <summary>
    /// Releases the first entry in element_using; does nothing when none is active.
    /// </summary>
    public void Destroy()
    {
        if (element_using.Count > 0)
            Destroy(element_using[0]);
    }
    public void Destroy(SimplePool_element<T> item)
    {
        // Elements that are not active are ignored, so releasing one twice cannot push it onto the
        // stack twice.
        if (element_using.Contains(item))
        {
            element_using.Remove(item);
            element_pool.Push(item);
            item.gameObject.SetActive(false);
        }
    }
    
    public void Destroy_All()
    {
		// Each Destroy() call releases the current first element, so calling it once per active
		// element empties the list.
		Destroy (element_using.Count);
    }
    
    public SimplePool_element<T> Get_Element(T data)
    {
        return find_element(data);
    }
    public int element_using_count
    {
        get
        {
            return element_using.Count;
        }
    }
    /// <summary>
    /// Returns the first active element whose Data equals the argument, or null.
    /// </summary>
    SimplePool_element<T> find_element(T data)
    {
        for (int i = 0; i < element_using.Count; i++)
            if (element_using[i].Data.Equals(data))
                return element_using[i];
        return null;
    }
	public void SendMessageToElements(string methodName, System.Object value){
		int count = element_using.Count;
		// Calls the named method with one argument on each active element's GameObject.
		for (int i = 0; i < count; i++)
			element_using [i].SendMessage (methodName, value);
	}
}
