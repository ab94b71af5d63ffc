/*
 * Component whose Awake body is empty, so attaching it changes nothing.
 */
using UnityEngine;

public class DeActivateOnChinaBuild : MonoBehaviour
{
    void Awake()
    {
    }
}
