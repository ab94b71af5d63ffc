/*
 * Logs to the Unity console only when Main.ins exists and its build options enable Debug_Log. The
 * object overloads call ToString first, so a null object argument throws.
 */
using UnityEngine;

public class MyDebug {
    public static void Log(string s) {

        if (Main.ins != null && Main.ins.BuildOptions.Debug_Log) {
            Debug.Log(s);
        }
    }

    public static void Log(object obj) {
        Log(obj.ToString());
    }

    public static void print(string s) {

        if(Main.ins != null && Main.ins.BuildOptions.Debug_Log) {
            MonoBehaviour.print(s);
        }
    }

    public static void print(object obj) {
        print(obj.ToString());
    }
}
