/*
 * When a body with a Rigidbody leaves the trigger, plays a sound, then either sets
 * pinballMechanism.back in game mode 4 or pushes the body against transform.up and clears ballout.
 */
using UnityEngine;
using UnityEngine.UI;

public class bonusShooter : MonoBehaviour
{
    public AudioSource outputSound;
    private void OnTriggerExit(Collider other)
    {
     
      
        Rigidbody rb = other.GetComponent<Rigidbody>();
        if (rb!=null)
        {
            outputSound.Play();

            if (MainControl.gameMode == 4)
            {
                pinballMechanism.back = true;
            }
            else
            {
                rb.AddForce(transform.up * -700);
                bonusMechanism.ballout = false;
            }
          
        }
    }

  
}
