/*
 * Every frame, including in edit mode, writes emission as a grey emission colour into each
 * renderer's shared material. It also scales the audio volume by how far the object sits from x =
 * 0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class prefab_place_special_portal_anim:MonoBehaviour
{
    public MeshRenderer[] meshRenderers;
    public AudioSource audioSource;

    public float emission;
    public float volume;

    float distance_max = 20f;
    Color color = new Color();

    void Update()
    {
        int length = this.meshRenderers.Length;
        for (int i = 0; i < length; i++)
        {
            color.r = this.emission;
            color.g = this.emission;
            color.b = this.emission;
            color.a = 1f;
            // Writing to sharedMaterial changes the material itself, so every renderer using it is
            // affected, and in edit mode the change stays on the asset.
            this.meshRenderers[i].sharedMaterial.SetColor("_EmissionColor", color);
        }

        // Example: volume 1 at x = 5 gives (20 − 5) / 20 = 0.75. At |x| of 20 or more the factor
        // is zero or negative, which AudioSource clamps to 0.
        this.audioSource.volume = this.volume * ((this.distance_max - Mathf.Abs(transform.position.x)) / this.distance_max);
    }
}
