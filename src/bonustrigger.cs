/*
 * Handles balls entering a spot on the bonus board and plays gameSound on every entry. In mode 0
 * the spot is a lamp. In mode 1 it is a prize slot: it removes the ball, pays its reward into
 * MainControl.addball, and ends the round when no balls remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class bonusTrigger : MonoBehaviour
{
    public ParticleSystem starEffect;
    //mode 0 =lught up
    //mode 1 = reward spot
    public int mode;
    public int reward;
    public int index;
    public GameObject rewardNotice;
    public AudioSource gameSound;
    public AudioSource jpSound;

    void OnTriggerEnter(Collider other)
    {
        gameSound.Play();
        if (mode == 0)
        {
            SpriteRenderer light = transform.GetChild(1).GetComponent<SpriteRenderer>();
            // Only an unlit index raises lightUp, so repeat hits on the same lamp do not count
            // twice.
            if (bonusMechanism.lights[index]==false)
            {
                bonusMechanism.lightUp++;
                bonusMechanism.lights[index] = true;
            }
            light.color = new Color(1, 1, 1, 1);
        }
        else if (mode == 1)
        {
            Rigidbody rb = other.GetComponent<Rigidbody>();
            if (rb != null)
            {

                Destroy(rb.gameObject);


            }
            if (!starEffect.isPlaying)
            {
                starEffect.Play();
            }
            bonusMechanism.ballin--;
          
                if (reward > 0)
                {
                    GameObject newpop = Instantiate(rewardNotice);
                    newpop.GetComponent<TextMesh>().text = "+" + reward;
                    MainControl.addball += reward;

                    // The jackpot is recognised by value alone. A reward equal to the jackpot
                    // product sets jptaken, which bonusMechanism uses to clear the lamps.
                    if (reward == MainControl.bonusJp * MainControl.weekbonus[2])
                    {
                        if (jpSound != null)
                        {
                            jpSound.Play();
                        }
                        bonusMechanism.jptaken = true;

                    }

                }
            

            // The last ball in starts MainControl's transit in mode 0 and sets bonusMechanism.back
            // to raise the shooter.
            if (bonusMechanism.ballin == 0)
            {
                MainControl.transit = true;
                MainControl.transitMode = 0;
                bonusMechanism.back = true;
            }
        }
    }


}
