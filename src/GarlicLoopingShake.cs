using UnityEngine;

/// <summary>
/// Shakes the object around its position every frame, by shakeAmount in each direction, until it
/// is removed; removal puts the object back where it was.
/// </summary>
public class GarlicLoopingShake : MonoBehaviour {
    public float shakeAmount = 0.1f;

    private Vector3 basePosition;

    public static GarlicLoopingShake AttatchScript(GameObject target) {
        return target.AddComponent<GarlicLoopingShake>();
    }

    /// <summary>
    /// Restores the position at once, since the component itself goes only at the end of the frame.
    /// </summary>
    public static void DetatchScript(GameObject target) {
        GarlicLoopingShake shake = target.GetComponent<GarlicLoopingShake>();
        if (shake == null) return;

        shake.enabled = false;
        Destroy(shake);
    }

    void OnEnable() {
        basePosition = transform.localPosition;
    }

    void OnDisable() {
        transform.localPosition = basePosition;
    }

    void Update() {
        transform.localPosition = basePosition + Random.insideUnitSphere * shakeAmount;
    }
}
