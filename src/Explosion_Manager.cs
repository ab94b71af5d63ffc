/*
 * Calling explode pushes every listed rigidbody away from the center object's position with one
 * explosion force; Start also records this object's starting position and rotation.
 */
using UnityEngine;

public class Explosion_Manager : MonoBehaviour {

    public GameObject explosion_center;
    public Rigidbody[] objects_to_explode;
    public float force_amount = 500;
    public float force_radius = 5;

    private Vector3 initial_position;
    private Quaternion initial_rot;

    // Use this for initialization
    void Start () {
        initial_position = transform.position;
        initial_rot = transform.rotation;
    }

    public void explode() {
        foreach (Rigidbody obj in objects_to_explode) {
            // Force falls off with distance from the center, and bodies beyond force_radius get
            // none.
            obj.AddExplosionForce(force_amount, explosion_center.transform.position, force_radius);
        }
    }

}
