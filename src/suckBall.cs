/*
 * Pulls any rigidbody staying in the trigger toward target, clearing its velocity and moving it 10
 * * deltaTime of the remaining distance on each step.
 */
using UnityEngine;

public class suckBall : MonoBehaviour
{
    public Transform target;

    void OnTriggerStay (Collider other)
    {
        Rigidbody rb = other.GetComponent<Rigidbody>();
        if(rb != null)
        {
            Transform t = rb.transform;
            rb.velocity = Vector3.zero;
            t.position = Vector3.Lerp(t.position, target.position, Time.deltaTime * 10f);
        }
    }


}
