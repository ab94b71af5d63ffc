using UnityEngine;

/// <summary>
/// Bobs the object slowly up and down around the height it had when the bobbing started. Disabling
/// it leaves the object where it is.
/// </summary>
public class GarlicSlowFloat : MonoBehaviour {
    public float floatHeight = 0.2f;
    public float floatPeriod = 4f;

    private Vector3 basePosition;
    private float floatTime;

    void OnEnable() {
        basePosition = transform.localPosition;
        floatTime = 0;
    }

    void Update() {
        floatTime += Time.deltaTime;
        // A sine of one full period: up to floatHeight above and below the base.
        float offset = Mathf.Sin(floatTime * 2f * Mathf.PI / floatPeriod) * floatHeight;
        transform.localPosition = basePosition + Vector3.up * offset;
    }
}
