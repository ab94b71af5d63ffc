using UnityEngine;

/// <summary>
/// Pulses the emission of this object's material between emissiveMin and emissiveMax times
/// baseColor. Both bounds and the colour may change while it runs.
/// </summary>
public class GarlicSlowEmissive : MonoBehaviour {
    public Color baseColor = Color.white;
    public float emissiveMin = 0.1f;
    public float emissiveMax = 0.3f;
    public float pulsePeriod = 2f;

    private Material material;

    void Awake() {
        // Its own material instance, so other objects sharing the asset do not pulse.
        material = GetComponent<Renderer>().material;
    }

    void Update() {
        // Goes min to max and back once per period.
        float t = Mathf.PingPong(Time.time * 2f / pulsePeriod, 1f);
        float emissive = Mathf.Lerp(emissiveMin, emissiveMax, t);
        material.SetColor("_EmissionColor", baseColor * emissive);
    }
}
