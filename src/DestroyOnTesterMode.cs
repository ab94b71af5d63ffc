/*
 * Destroys its own GameObject at Start when the build options enable tester mode.
 */
using UnityEngine;

public class DestroyOnTesterMode : MonoBehaviour
{
    void Start()
    {
        if (Main.ins.BuildOptions.TesterMod)
        {
            MyDebug.Log("Tester Mode Destroying : " + gameObject.name);
            Destroy(gameObject);
        }
    }
}
