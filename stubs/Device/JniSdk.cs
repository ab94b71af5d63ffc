// Stand-in for the JNI bridge (JniSdk): HideObj deactivates the GameObject found at a path under a root.
using UnityEngine;

public static class JniSdk
{
    // path: "/Root/Child/..." where the first part names the root object itself.
    public static void HideObj(Transform root, string path)
    {
        if (root == null || string.IsNullOrEmpty(path))
            return;
        string rest = path.TrimStart('/');
        int slash = rest.IndexOf('/');
        string first = slash < 0 ? rest : rest.Substring(0, slash);
        if (first == root.name)
            rest = slash < 0 ? string.Empty : rest.Substring(slash + 1);
        else
        {
            Transform top = root;
            while (top.parent != null)
                top = top.parent;
            if (first == top.name)
            {
                root = top;
                rest = slash < 0 ? string.Empty : rest.Substring(slash + 1);
            }
        }

        Transform target = string.IsNullOrEmpty(rest) ? root : root.Find(rest);
        if (target == null)
        {
            Debug.LogWarning("JniSdk.HideObj: no object at " + path);
            return;
        }
        target.gameObject.SetActive(false);
    }
}
