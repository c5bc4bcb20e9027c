/*
 * Trigger zones whose gameMode picks what happens to a ball: modes 0–2 move it to j1 and push it
 * sideways, modes 3, 8 and 9 remove it and pay 10, 25 or 50 balls while charging ability 3, modes
 * 4–7 remove it and start or queue a transit, and mode 10 pays the jackpot. OnTriggerEnter acts
 * only in mode 0 and OnTriggerExit in every mode, so mode 0 runs gameEventTrigger on both.
 */
using UnityEngine;

public class eventTrigger : MonoBehaviour
{
    /// <summary>
    /// Shared factor on the fixed ball rewards; with multipler 1 and pachinkoMultiplier 1.25, mode
    /// 3 pays (int)12.5 = 12.
    /// </summary>
    public static int multipler = 1;
    /// <summary>
    /// Charge added to ability 3 per paying hit, scaled by weekbonus[6].
    /// </summary>
    public static float gameStealCharge = 0.1f;
    public AudioSource sound;
    public int gameMode;
    public Transform j1;
    public GameObject reward;
    public ParticleSystem starEffect;
    void OnTriggerEnter(Collider other)
    {
        Rigidbody ball = other.GetComponent<Rigidbody>();
        if (ball != null && gameMode == 0)
        {
            // Clears the ball's motion first so the push in gameEventTrigger starts from rest; the
            // star effect restarts only when it is not already playing.
            ball.velocity = Vector3.zero;
            ball.angularVelocity = Vector3.zero;
            gameEventTrigger(ball);
            if (!starEffect.isPlaying)
            {
                starEffect.Play();
            }
        }




    }
    void OnTriggerExit(Collider other)
    {
        Rigidbody ball = other.GetComponent<Rigidbody>();
        if (ball != null)
        {
            // Runs for every mode when a rigidbody leaves, so most effects fire on exit rather
            // than on entry.
            gameEventTrigger(ball);
        }
    }
    void gameEventTrigger(Rigidbody ball)
    {
        sound.Play();
        switch (gameMode)
        {
            case 0:
                ball.transform.position = j1.position;
                // Integer Random.Range excludes its top, so this push is 30 to 59; modes 1 and 2
                // use 30 to 79.
                ball.AddForce(Vector3.left * Random.Range(30, 60));
                break;
            case 1:
                ball.transform.position = j1.position;
                ball.AddForce(Vector3.right * Random.Range(30, 80));
                break;
            case 2:
                ball.transform.position = j1.position;
                ball.AddForce(Vector3.left * Random.Range(30, 80));
                break;
            case 3:
                // Each removing mode zeroes the ball's motion before deactivating it.
                ball.velocity = Vector3.zero;
                ball.angularVelocity = Vector3.zero;
                ball.gameObject.SetActive(false);
                GameObject rew = Instantiate(reward);
                // The reward is cast to int after multiplying, so fractions are dropped; the same
                // amount is shown on the spawned text and added to addball.
                rew.GetComponent<TextMesh>().text = "+" + (int)(10 * multipler * MainControl.pachinkoMultiplier);
                MainControl.addball += (int)(10 * multipler * MainControl.pachinkoMultiplier);
                // Fills ability 3 without passing 1: at 0.95 with weekbonus[6] = 1, 1.05 is not
                // below 1, so the charge is set to exactly 1, which abilityHandler needs in order
                // to see it as full.
                if (abilityHandler.abilityCharge[3] + gameStealCharge * MainControl.weekbonus[6] < 1)
                {
                    abilityHandler.abilityCharge[3] += gameStealCharge * MainControl.weekbonus[6];
                }
                else
                {
                    abilityHandler.abilityCharge[3] = 1;
                }
                break;
            case 4:
                ball.velocity = Vector3.zero;
                ball.angularVelocity = Vector3.zero;
                ball.gameObject.SetActive(false);
                // With no transit running this starts transit mode 1 and its notice, and when a
                // 0-or-1 roll gives 0 and ads are on, sets uicalled to 6 and close; otherwise mode
                // 1 is queued in waitingTransit. Modes 5, 6 and 7 do the same with transit modes
                // 4, 2 and 3.
                if (!MainControl.transit)
                {
                    MainControl.transit = true;
                    MainControl.transitMode = 1;
                    MainControl.noticeOn = 1;
                    if (Random.Range(0, 2) == 0 && Adshandler.adsOn)
                    {
                        MainControl.uicalled = 6;
                        MainControl.close = true;
                    }
                }
                else
                {
                    MainControl.waitingTransit.Enqueue(1);
                }
                break;
            case 5:
                ball.velocity = Vector3.zero;
                ball.angularVelocity = Vector3.zero;
                ball.gameObject.SetActive(false);
                if (!MainControl.transit)
                {
                    MainControl.transit = true;
                    MainControl.transitMode = 4;
                    MainControl.noticeOn = 4;
                    if (Random.Range(0, 2) == 0 && Adshandler.adsOn)
                    {
                        MainControl.uicalled = 6;
                        MainControl.close = true;
                    }
                }
                else
                {
                    MainControl.waitingTransit.Enqueue(4);
                }
                break;
            case 6:
                ball.velocity = Vector3.zero;
                ball.angularVelocity = Vector3.zero;
                ball.gameObject.SetActive(false);
                if (!MainControl.transit)
                {
                    MainControl.transit = true;
                    MainControl.transitMode = 2;
                    MainControl.noticeOn = 2;
                    if (Random.Range(0, 2) == 0 && Adshandler.adsOn)
                    {
                        MainControl.uicalled = 6;
                        MainControl.close = true;
                    }
                }
                else
                {
                    MainControl.waitingTransit.Enqueue(2);
                }
                break;
            case 7:
                ball.velocity = Vector3.zero;
                ball.angularVelocity = Vector3.zero;
                ball.gameObject.SetActive(false);
                if (!MainControl.transit)
                {
                    MainControl.transit = true;
                    MainControl.transitMode = 3;
                    MainControl.noticeOn = 3;
                    if (Random.Range(0, 2) == 0 && Adshandler.adsOn)
                    {
                        MainControl.uicalled = 6;
                        MainControl.close = true;
                    }
                }
                else
                {
                    MainControl.waitingTransit.Enqueue(3);
                }
                break;
            case 8:
                ball.velocity = Vector3.zero;
                ball.angularVelocity = Vector3.zero;
                ball.gameObject.SetActive(false);
                rew = Instantiate(reward);
                rew.GetComponent<TextMesh>().text = "+" + (int)(25 * multipler * MainControl.pachinkoMultiplier);
                MainControl.addball += (int)(25 * multipler * MainControl.pachinkoMultiplier);
                if (abilityHandler.abilityCharge[3] + gameStealCharge * MainControl.weekbonus[6] < 1)
                {
                    abilityHandler.abilityCharge[3] += gameStealCharge * MainControl.weekbonus[6];
                }
                else
                {
                    abilityHandler.abilityCharge[3] = 1;
                }
                break;
            case 9:
                ball.velocity = Vector3.zero;
                ball.angularVelocity = Vector3.zero;
                ball.gameObject.SetActive(false);
                rew = Instantiate(reward);
                rew.GetComponent<TextMesh>().text = "+" + (int)(50 * multipler * MainControl.pachinkoMultiplier);
                MainControl.addball += (int)(50 * multipler * MainControl.pachinkoMultiplier);
                if (abilityHandler.abilityCharge[3] + gameStealCharge * MainControl.weekbonus[6] < 1)
                {
                    abilityHandler.abilityCharge[3] += gameStealCharge * MainControl.weekbonus[6];
                }
                else
                {
                    abilityHandler.abilityCharge[3] = 1;
                }
                break;
            case 10:
                ball.velocity = Vector3.zero;
                ball.angularVelocity = Vector3.zero;
                ball.gameObject.SetActive(false);
                rew = Instantiate(reward);
                // Pays jpReward × jpMultipler × weekbonus[0], then resets jpMultipler to 1 for the
                // next jackpot.
                MainControl.addball += MainControl.jpReward * MainControl.jpMultipler * MainControl.weekbonus[0];
                MainControl.jpMultipler = 1;
                break;
            default:
                break;
        }
    }



}
