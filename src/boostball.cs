/*
 * Launches any rigidbody inside its trigger. Every physics step it zeroes the velocity and applies
 * force along direction, so the launch comes only from these pushes; in mode 1, leaving the
 * trigger also fires smoke and a sound.
 */
using UnityEngine;

public class boostball : MonoBehaviour
{
    public int mode;
    public float force = 1000f;
    public ParticleSystem smoke;
    public AudioSource shootSound;
    public Vector3 direction;
    void OnTriggerStay(Collider other)
    {
        Rigidbody rig = other.GetComponent<Rigidbody>();
        if(rig!=null)
        {
            rig.velocity = Vector3.zero;
            rig.AddForce(direction*force);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(mode==1)
        {
            if(!smoke.isPlaying)
            {
                smoke.Play();
            }
            if(shootSound!=null)
            {
                shootSound.Play();
            }
            
        }
    }
}
