/*
 * Pays the pinball jackpot once the shared light counter reaches 28. While the jackpot is
 * available its sprite pulses, and after paying it clears all 28 lights so the count can build up
 * again.
 */
using UnityEngine;

public class pinballJP : MonoBehaviour
{
    /// <summary>
    /// Set only on frames where the counter is exactly 28, and it gates the payout in
    /// OnTriggerEnter.
    /// </summary>
    private bool up;
    public SpriteRenderer sr;
    /// <summary>
    /// Holds the pulse alpha apart from the sprite's own colour, starting fully transparent.
    /// </summary>
    private Color lightup = new Color(0.39f, 1f, 1f, 0.0f);
    private bool direction = true;
    public AudioSource pinballsound;
    void OnEnable()
    {
        sr = transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (pinballMechanism.lightUp == 28)
        {
            up = true;
            if (direction)
            {
                // Alpha moves by half of deltaTime per frame, so each fade in or fade out takes
                // about two seconds.
                if (sr.color.a + Time.deltaTime / 2.0f < 1.0f)
                {
                    lightup.a += Time.deltaTime / 2.0f;
                    sr.color = lightup;
                }
                else
                {
                    direction = false;
                }
            }
            else
            {
                if (sr.color.a - Time.deltaTime / 2.0f > 0f)
                {
                    lightup.a -= Time.deltaTime / 2.0f;
                    sr.color = lightup;
                }
                else
                {
                    direction = true;
                }
            }
        }
        else
        {
            up = false;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (up)
        {
            // The payout is pinBallJP scaled by weekbonus[3], added to the shared pinball score.
            pinballMechanism.score += MainControl.pinBallJP * MainControl.weekbonus[3];
            sr.color = new Color(0f, 0f, 0f, 0f);
            up = false;
            // Once the counter drops below 28, the next Update clears up and the pulse stops.
            pinballMechanism.lightUp = 0;
            pinballsound.Play();
            // This assumes the parent's first 28 children carry lightUp in the same order as the
            // indices the lamps write to. Clearing passed lets each lamp count again.
            for (int i = 0; i < 28; i++)
            {
                pinballMechanism.lights[i] = false;
                transform.parent.GetChild(i).GetComponent<lightUp>().passed = false;
                transform.parent.GetChild(i).GetComponent<lightUp>().sr.color = new Color(0f, 0f, 0f, 0f);
            }
        }
    }
}
