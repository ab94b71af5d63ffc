/*
 * Base component for pooled objects: it holds Data, exposes an overridable refresh hook and
 * returns itself to its owning pool.
 */
using UnityEngine;

public class SimplePool_element<T> : MonoBehaviour
{
    public SimplePool<T> pool_parent;
    public T Data { get; protected set;}

    public void Instantiate(T data)
    {
        Data = data;
        Instantiate();
    }

    public virtual void Instantiate() { }
	public virtual void Destroy() {
        pool_parent.Destroy(this);
	}
}
