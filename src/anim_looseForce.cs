/*
 * Each LateUpdate moves velocity and angular velocity toward zero by the fraction deltaTime ×
 * loseSpeed. For example, loseSpeed 5 at 0.02 s per frame removes 10% per frame.
 */
using UnityEngine;

public class anim_looseForce : MonoBehaviour {

    public float loseSpeed;
    Rigidbody _rigidbody;

    Rigidbody rigidbody {
        get {
            if (_rigidbody == null) {
                _rigidbody = GetComponent<Rigidbody>();
            }
            return _rigidbody;
        }
    }

    private void LateUpdate() {
        rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, Vector3.zero, Time.deltaTime * loseSpeed);
        rigidbody.angularVelocity = Vector3.Lerp(rigidbody.angularVelocity, Vector3.zero, Time.deltaTime * loseSpeed);
    }
}
