/*
 * A bumper that pushes balls away from its center while they stay in its trigger and plays its
 * effects. On entry it charges ability 2 in gameMode 0, capped at 1, or adds to the pinball score
 * in gameMode 4.
 */
using UnityEngine;

public class bumperRepel : MonoBehaviour
{
    public static float sesameOpenCharge = 0.02f;
    public ParticleSystem music;
    public AudioSource soundeffect;
    public float force = 500f;

    void OnTriggerEnter(Collider other)
    {
        if(MainControl.gameMode == 0)
        {
            // Each hit adds sesameOpenCharge times weekbonus[7], and the total is capped at 1; for
            // example, 0.99 + 0.02 with a bonus of 1 is set to exactly 1.
            if(abilityHandler.abilityCharge[2]+sesameOpenCharge*MainControl.weekbonus[7]<1)
        {
            abilityHandler.abilityCharge[2] +=sesameOpenCharge*MainControl.weekbonus[7];
        } 
        else
        {
            abilityHandler.abilityCharge[2] = 1;
        }
        }
        else if(MainControl.gameMode==4)
        {
            // The gain is 2 times multipler, truncated to an int; for example, a multipler of 1.6
            // gives 3.
            pinballMechanism.score+=(int)(2*pinballMechanism.multipler);
        }
    }
    void OnTriggerStay(Collider other)
    {
        Rigidbody rig = other.GetComponent<Rigidbody>();
        if(rig!=null)
        {
            // The vector from ball to bumper is normalized and negated, so the push points away
            // from the bumper with strength force.
            rig.AddForce((this.transform.position-rig.transform.position).normalized*force*-1);
        }
        if(music!=null)
        {
            if(!music.isPlaying)
            {
                music.Play();
            }
        }
        if(soundeffect!=null)
        {
            if(!soundeffect.isPlaying)
            {
                soundeffect.Play();
            }
        }
    }
}
