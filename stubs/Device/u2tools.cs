// Stand-in for the u2tools editor helper: showAll logs the scripts on an object and its children and warns about missing ones.
using System;
using System.Text;
using UnityEngine;

public static class u2tools
{
    public static void showAll(MonoBehaviour caller, GameObject go)
    {
        if (go == null)
            return;
        Debug.Log("u2tools.showAll from " + (caller != null ? caller.GetType().Name : "null") + " on " + go.name);
        show(go.transform, go.name);
    }

    static void show(Transform t, string path)
    {
        Component[] components = Array.FindAll(t.gameObject.GetComponentsInChildren<Component>(true), c => c.gameObject == t.gameObject);
        StringBuilder sb = new StringBuilder(path).Append(" :");
        for (int i = 0; i < components.Length; i++)
        {
            if (components[i] == null)
            {
                Debug.LogWarning("u2tools: missing script on " + path + " (component " + i + ")");
                continue;
            }
            if (components[i] is MonoBehaviour)
                sb.Append(' ').Append(components[i].GetType().Name);
        }
        Debug.Log(sb.ToString());

        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            show(child, path + "/" + child.name);
        }
    }
}
