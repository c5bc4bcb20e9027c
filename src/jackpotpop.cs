/*
 * Pop-up that grows from zero to endScale, stays timeToStay seconds, then shrinks to zero and
 * destroys itself, launching fireworks every 0.8 s until it starts shrinking. It keeps
 * MainControl.pendingTransit true the whole time, which pauses centerGravity, and on destruction
 * clears it only if no wheel game or slot notice is pending.
 */
using UnityEngine;

public class jackpotpop : MonoBehaviour
{
    public Vector3 endScale;
    public float timeToStay;
    public float poptime;
    public float downtime;
    public GameObject firework;
    public AudioSource sound;
    Vector3 reference;
    bool called;
    float time = 0;
    bool direction = true;
    bool fireDirection = true;
    void Start()
    {
        transform.localScale = Vector3.zero;
        reference = Vector3.zero;
        MainControl.pendingTransit = true;
        if (sound != null)
        {
            sound.volume = adjustments.volume2;
            sound.Play();
        }
    }
    void Update()
    {
        Pop(direction);
        time += Time.deltaTime;
        fireworkEffect(time);
    }
    /// <summary>
    /// Update's timer doubles as the firework interval: it is reset at each launch, and launches
    /// alternate between a left spot, turned 180° about y, and a right spot.
    /// </summary>
    void fireworkEffect(float input)
    {
        if (input > 0.8f && direction)
        {
            time = 0;
            GameObject fire = Instantiate(firework);
            if (fireDirection)
            {
                fireDirection = false;
                fire.transform.position = new Vector3(Random.Range(-15, -10), Random.Range(25, 15), -15.48f);
                fire.transform.Rotate(new Vector3(0, 180, 0));
            }
            else
            {
                fireDirection = true;
                fire.transform.position = new Vector3(Random.Range(9, 14), Random.Range(25, 15), -15.48f);
            }

        }
    }
    void Pop(bool way)
    {
        if (way)
        {
            MainControl.pendingTransit = true;
            transform.localScale = Vector3.SmoothDamp(transform.localScale, endScale, ref reference, poptime);
            // Within 0.01 of the target width, ChangeDirection is scheduled once; called stops it
            // being scheduled again each frame.
            if (transform.localScale.x + 0.01f > endScale.x && !called)
            {

                Invoke("ChangeDirection", timeToStay);
                called = true;
            }
        }
        else
        {
            transform.localScale = Vector3.SmoothDamp(transform.localScale, endScale, ref reference, downtime);
            if (transform.localScale.x - 0.01f < endScale.x)
            {
                if (!MainControl.wheelgame && !slotMechanism.willHaveNotice)
                {
                    MainControl.pendingTransit = false;
                }
                Destroy(transform.gameObject);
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
        // endScale becomes zero, so the shrink eases toward it with the same velocity reference.
        endScale.Set(0, 0, 0);
    }
}
