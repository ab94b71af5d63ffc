using UnityEngine;

/// <summary>
/// Added when the monument bursts: throws the object up and away from its parent's centre,
/// tumbling and speeding up, and hides it after a few seconds.
/// </summary>
public class GarlicOctoFlyAway : MonoBehaviour {
    private const float START_SPEED = 4f;
    private const float ACCELERATION = 8f;
    private const float SPIN_SPEED = 360f;
    private const float LIFE_TIME = 3f;

    private Vector3 direction;
    private Vector3 spin;
    private float speed = START_SPEED;
    private float timeLeft = LIFE_TIME;

    void Awake() {
        Vector3 away = transform.parent != null ? transform.position - transform.parent.position : Vector3.zero;
        away.y = 0;
        if (away.sqrMagnitude < 0.0001f) {
            away = Random.insideUnitSphere;
            away.y = 0;
        }
        // Half outward, half upward.
        direction = (away.normalized + Vector3.up).normalized;
        spin = Random.insideUnitSphere.normalized * SPIN_SPEED;
    }

    void Update() {
        speed += ACCELERATION * Time.deltaTime;
        transform.position += direction * speed * Time.deltaTime;
        transform.Rotate(spin * Time.deltaTime);

        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0) {
            gameObject.SetActive(false);
        }
    }
}
