/*
 * Pushes rigidbodies that stay in the trigger along this object's up axis, switching between a 230
 * and a 200 push on successive exits.
 */
using UnityEngine;

public class boostPball : MonoBehaviour
{
    private bool chance = true;

    void OnTriggerStay (Collider other)
    {
        Rigidbody rb = other.GetComponent<Rigidbody>();
        if(rb != null)
        {
            // Velocity is cleared on every physics step, so each push starts from rest whatever
            // speed the ball came in with.
            rb.velocity = Vector3.zero;
            if (chance)
            {
                rb.AddForce(transform.up * 230f);
            }
            else
            {
                rb.AddForce(transform.up * 200f);
            }

        }

    }
    /// <summary>
    /// Any collider leaving flips the strength, so consecutive balls get 230, then 200, then 230
    /// again.
    /// </summary>
    void OnTriggerExit (Collider other)
    {
        if (chance)
        {
            chance = false;
        }
        else
        {
            chance = true;
        }
    }
}
