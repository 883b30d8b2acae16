/*
 * Checks each collision on this object for a relative speed above 1.
 */
using UnityEngine;

public class BreakableRigidbody : MonoBehaviour {
    public float force;

    void OnCollisionEnter(Collision coll) {
        if (coll.relativeVelocity.magnitude > 1)
        {

        }
    }
}
