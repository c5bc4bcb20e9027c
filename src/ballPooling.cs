/*
 * Catches balls that enter its trigger. In gameMode 0 it stops and deactivates them for reuse; in
 * other modes it destroys them, and in gameMode 4 it also plays a sound and counts down the
 * remaining pinball balls.
 */
using UnityEngine;

public class ballPooling : MonoBehaviour
{
    public AudioSource diesound;
    void OnTriggerEnter(Collider other)
    {

        if(MainControl.gameMode==0)
        {
        // Both velocities are cleared before deactivation so a reused ball does not keep its old
        // motion.
        other.GetComponent<Rigidbody>().velocity=Vector3.zero;
        other.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        other.gameObject.SetActive(false);
        }
        else
        {
            Destroy(other.gameObject);
            if(MainControl.gameMode==4)
            {
                if(diesound!=null)
                {
                    diesound.Play();
                }
                pinballMechanism.balldie-=1;
                // The game ends only when the count reaches exactly 0; for example, balldie 1
                // drops to 0 and sets gameend.
                if(pinballMechanism.balldie==0)
                {
                    pinballMechanism.gameend = true;
                }
            }
        }
        
    }
}
