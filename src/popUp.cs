/*
 * Pops an object up to endScale, holds it for timeToStay seconds, then shrinks it away and
 * destroys it. MainControl.pendingTransit stays set for as long as the object is visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class popUp : MonoBehaviour
{


    public int mode = 1; //1= intro, 2= reward
    public Vector3 endScale;
    bool direction = true;
    public AudioSource sound;
    public float timeToStay;
    public float poptime;
    public float downtime;
    Vector3 reference;
    bool called;
    // Start is called before the first frame update
    void Start()
    {
        transform.localScale = Vector3.zero;
        reference = Vector3.zero;
        MainControl.pendingTransit = true;
        if (sound != null && mode == 1)
        {
            sound.volume = adjustments.volume2;
            sound.Play();

        }
        else if (mode == 2 && MainControl.gameMode != 1)
        {
            // Integer Random.Range(0, 2) returns 0 or 1, so one of the first two AudioSources
            // plays.
            sound = GetComponents<AudioSource>()[UnityEngine.Random.Range(0, 2)];
            sound.volume = adjustments.volume2;
            sound.Play();
        }



    }
 

    // Update is called once per frame
    void Update()
    {
        Pop(direction);
       
    }

    void Pop(bool way)
    {
        if (way)
        {
            MainControl.pendingTransit = true;
            transform.localScale = Vector3.SmoothDamp(transform.localScale, endScale, ref reference, poptime);
          

            // ChangeDirection is scheduled once, when x comes within 0.01 of the target; called
            // prevents repeat scheduling.
            if (transform.localScale.x + 0.01 > endScale.x&&!called)
            {
                called = true;
                Invoke("ChangeDirection", timeToStay);

            }

        }
        else
        {
            // ChangeDirection has set endScale to zero, so the same SmoothDamp now shrinks over
            // downtime, starting from the velocity left by the grow.
            transform.localScale = Vector3.SmoothDamp(transform.localScale, endScale, ref reference, downtime);

            if (transform.localScale.x - 0.01 < endScale.x)
            {
                // pendingTransit is released only when MainControl.wheelgame and
                // slotMechanism.willHaveNotice are both false.
                if(!MainControl.wheelgame && !slotMechanism.willHaveNotice)
                {
                    MainControl.pendingTransit = false;
                }
               
                Destroy(gameObject);

            }
            else
            {
              
                MainControl.pendingTransit = true;
            }
        }
    }
   
    void ChangeDirection()
    {
        direction = false;
        endScale.Set(0f, 0f, 0f);
    }


}
