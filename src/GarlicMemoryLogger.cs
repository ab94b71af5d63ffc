using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes memory snapshots as plain text, for comparing before and after a clean-up: the loaded
/// textures, and every loaded object counted by type. A relative file path is taken under
/// Application.persistentDataPath; an existing file is replaced.
/// </summary>
public class GarlicMemoryLogger : MonoBehaviour
{
    public void SaveTextureMemoryProfilerFile(string path)
    {
        Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture));

        StringBuilder sb = new StringBuilder();
        sb.AppendLine(string.Format("time {0:f1} textures {1}", Time.time, textures.Length));
        foreach (Texture texture in textures.Cast<Texture>().OrderBy(el => el.name))
        {
            sb.AppendLine(string.Format("{0}\t{1}x{2}\t{3}", texture.name, texture.width, texture.height, texture.GetType().Name));
        }

        write(path, sb.ToString());
    }

    public void SaveUnityObjectProfilerFile(string path)
    {
        Object[] objects = Resources.FindObjectsOfTypeAll(typeof(Object));

        StringBuilder sb = new StringBuilder();
        sb.AppendLine(string.Format("time {0:f1} objects {1}", Time.time, objects.Length));
        // Most numerous types first.
        foreach (var group in objects.GroupBy(el => el.GetType().Name).OrderByDescending(g => g.Count()).ThenBy(g => g.Key))
        {
            sb.AppendLine(string.Format("{0}\t{1}", group.Key, group.Count()));
        }

        write(path, sb.ToString());
    }

    void write(string path, string text)
    {
        string full = Path.Combine(Application.persistentDataPath, path);
        string folder = Path.GetDirectoryName(full);
        if (!string.IsNullOrEmpty(folder))
            Directory.CreateDirectory(folder);

        File.WriteAllText(full, text);
        MyDebug.Log("GarlicMemoryLogger : " + full);
    }
}
