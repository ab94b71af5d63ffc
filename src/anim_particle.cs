/*
 * Plays particle prefabs at world positions. It reuses any stopped instance of the same prefab and
 * creates a new child instance only when every existing one is still playing.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class anim_particle : MonoBehaviour
{
    public List<GameObject> prefabs;
    private Dictionary<int, List<ParticleSystem>> dic = new Dictionary<int, List<ParticleSystem>>();

    // Indexes into prefabs, in list order.
    public enum type { death, cell_fail, cell_success }

    public void Play(Vector3 position) { Play(position, (int)type.death); }

    public void Play(Vector3 position, string name)
    {
        // Looks the prefab up by name; First throws if no prefab has that name.
        var prefab = prefabs.Where((GameObject pair) => { return pair.name == name; }).First();
        int index = prefabs.IndexOf(prefab);
        Play(position, index);
    }

    public void Play(Vector3 position, int index)
    {
        // An index past the list, or an empty slot, plays nothing.
        if (prefabs.Count <= index) return;
        if (prefabs[index] == null) return;
        if (!dic.ContainsKey(index)) { dic.Add(index, new List<ParticleSystem>()); }

        ParticleSystem obj = null;
        if (dic[index].Count > 0)
        {
            // The pool grows to the largest number of effects of one type that ever played at
            // once.
            foreach(var particle in dic[index]) { if (!particle.isPlaying) { obj = particle; break; } }
        }

        if (obj == null) { obj = Instantiate(prefabs[index]).GetComponent<ParticleSystem>(); obj.transform.SetParent(transform); dic[index].Add(obj); }

        obj.transform.position = position;
        obj.Play();
    }
}
