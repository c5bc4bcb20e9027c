/*
 * Pulls each rigidbody staying in this trigger toward its centre with a constant-size force,
 * except while a transit is running or pending.
 */
using UnityEngine;

public class centerGravity : MonoBehaviour
{
    public float force;
    void OnTriggerStay(Collider other)
    {
        if (MainControl.transit == false&& MainControl.pendingTransit == false)
        {
            Rigidbody rb = other.attachedRigidbody;
            rb.AddForce((transform.position - rb.transform.position).normalized * force);
        }
    }
}
