// Stand-in for the Android permission plug-in (MadPlugin): a device on which the player grants every permission asked for.
using System;
using UnityEngine;

public class MadPlugin
{
    static MadPlugin _instance;
    public static MadPlugin instance
    {
        get
        {
            if (_instance == null)
                _instance = new MadPlugin();
            return _instance;
        }
    }

    bool pluginDebug;

    public void setPluginDebug(bool debug)
    {
        pluginDebug = debug;
    }

    // Install-time grants: every permission counts as granted.
    public bool checkPermission(string permission)
    {
        if (pluginDebug)
            Debug.Log("MadPlugin.checkPermission " + permission);
        return true;
    }

    // The player has never refused, so no rationale is needed.
    public bool shouldShowRequestPermissionRationale(string permission)
    {
        return false;
    }

    // permissions: names joined by ','; the player grants them all, so no names come back as failed.
    public void requestPermission(string permissions, Action<bool, string[]> onResult)
    {
        if (pluginDebug)
            Debug.Log("MadPlugin.requestPermission " + permissions);
        if (onResult != null)
            onResult(true, new string[0]);
    }
}
