/*
 * Scrolls pooled clouds along x from pos_start to pos_end. Start fills the span with clouds at
 * random spacing; after that, Update spawns one at pos_start whenever a random timer runs out.
 * Each cloud is moved by its own coroutine and then returned to a queue kept per prefab. Both
 * speed and timer scale with the haste skill multiplier, and every frame the colour is written to
 * each prefab's shared material, which tints every cloud made from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class anim_cloud : MonoBehaviour
{
    public GameObject[] prefabs; private List<Material> materials;
    public Transform pos_start, pos_end;
    public float term_min, term_max, speed;
    public Color color;

    private float time;
    private Dictionary<int, Queue<GameObject>> pool = new Dictionary<int, Queue<GameObject>>();
    private int type_last = -1;

    float speed_mult { get { return player.ins.skill.Get_mult_now(data.ins.skill.haste); } }

    private KeyValuePair<int, GameObject> Add_Cloud()
    {
        int index = -1;
        // Re-rolls until it gets a prefab different from the last one, unless there is only one
        // prefab.
        while(index < 0 || (index == type_last && prefabs.Length > 1)) { index = Random.Range(0, prefabs.Length); }
        type_last = index;
        if(!pool.ContainsKey(index)) { pool.Add(index, new Queue<GameObject>()); }

        GameObject cloud;
        if (pool[index].Count > 0) { cloud = pool[index].Dequeue(); }
        else
        {
            cloud = Instantiate(prefabs[index]);
            cloud.name = index.ToString();
            cloud.transform.parent = transform;
        }
        cloud.SetActive(true);

        return new KeyValuePair<int, GameObject>(index, cloud);
    }

    private void Remove_Cloud(KeyValuePair<int, GameObject> cloud)
    {
        pool[cloud.Key].Enqueue(cloud.Value);
        cloud.Value.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        materials = new List<Material>();

        int size = prefabs.Length;
        for (int i = 0; i < size; i++) { materials.Add(prefabs[i].GetComponent<MeshRenderer>().sharedMaterial); }

        float loop_x = pos_end.position.x;
        // Steps back from the end by speed times a random term, the distance one spawn interval
        // covers. For example, with speed 0.5 and a term of 4, clouds start 2 units apart,
        // matching later spawns.
        while(loop_x > pos_start.position.x)
        {
            loop_x -= speed * Random.Range(term_min, term_max);
            StartCoroutine(IE_Play(loop_x));
        }

        time = Random.Range(term_min, term_max);
    }

    IEnumerator IE_Play(float x)
    {
        // speed_mult reads the player's skills, so the coroutine waits until player data is
        // loaded.
        while (!player.isLoaded) { yield return null; }
        KeyValuePair<int, GameObject> cloud = Add_Cloud();
        cloud.Value.transform.position = new Vector3(x, Random.Range(pos_start.position.y, pos_end.position.y), Random.Range(pos_start.position.z, pos_end.position.z));
        while (cloud.Value.transform.position.x < pos_end.position.x)
        {
            cloud.Value.transform.position += Vector3.right * (speed * Time.deltaTime * speed_mult);
            yield return null;
        }
        Remove_Cloud(cloud);
    }

    // Update is called once per frame
    public void Update ()
    {
        if (!player.isLoaded) return;
        if (time <= 0) { StartCoroutine(IE_Play(pos_start.position.x)); time = Random.Range(term_min, term_max); }
        // Haste drains the timer as fast as it speeds up movement, so spacing stays speed times
        // term.
        time -= Time.deltaTime * speed_mult;

        int size = materials.Count;
        for (int i = 0; i < size; i++) { materials[i].SetColor("_Color", color); }
    }
}
