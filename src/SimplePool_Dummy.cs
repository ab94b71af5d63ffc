/*
 * Pool element for int data whose refresh hook only calls the base one.
 */
using UnityEngine;

public class SimplePool_Dummy : SimplePool_element<int> {
    public override void Instantiate()
    {
        base.Instantiate();
    }
}
