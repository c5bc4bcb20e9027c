/*
 * Runs the prize wheel. On enable it labels and prices 16 reward triggers and slides the wheel
 * down into place. TurnWheel spins it with a random torque; once the wheel stops, the triggers are
 * enabled so the one touching the pointer pays through wheelTrigger. The wheel repeats while
 * chance remains, then slides up and hides itself.
 */
using UnityEngine;

public class wheelMechanism : MonoBehaviour
{
    /// <summary>
    /// turning covers a spin from TurnWheel until one second after a payout. finish is set by
    /// wheelTrigger when a slot has paid. chance is the number of spins left, set by slotMechanism.
    /// </summary>
    public static bool turning = false;
    public static bool down = false;
    public static bool finish = false;
    public static bool inPosition = false;
    public static int chance = 0;
    /// <summary>
    /// Multiplies every numeric wheel reward; slotMechanism sets it to 1 or 2.
    /// </summary>
    public static int special = 1;
    private float force;
    private Rigidbody body;
    /// <summary>
    /// Set for the first second after TurnWheel so that checkFinish is skipped.
    /// </summary>
    private bool justStart = false;
    /// <summary>
    /// Seconds accumulated after a payout, reset to zero at each enable and after each cleanup.
    /// </summary>
    private float time = 0;
    private void OnEnable()
    {
        time = 0f;
        body = transform.GetChild(0).GetComponent<Rigidbody>();
        // Children 0 to 15 of the body are reward triggers, and children 16 to 31 are the matching
        // labels. Triggers start hidden so nothing pays while the wheel is turning.
        for (int i = 0; i < 16; i++)    //Generate reward accoding to percentage
        {
            body.transform.GetChild(i).gameObject.SetActive(false);
            switch (i)
            {
                case 0:
                    // A reward of -1 marks a chance slot; wheelTrigger turns it into extra spins
                    // instead of balls.
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = -1;
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "chanceX2";
                    break;
                case 1:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = -1;
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "chanceX2";
                    break;
                case 2:
                    // For example, with a multiplier of 1.5 and special 2, slot 2 pays (int)(300 *
                    // 1.5 * 2) = 900, and its label shows +900.
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(300f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(300f * MainControl.pachinkoMultiplier * special);
                    break;
                case 3:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(300f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(300f * MainControl.pachinkoMultiplier * special);
                    break;
                case 4:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(50f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(50f * MainControl.pachinkoMultiplier * special);
                    break;
                case 5:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(50f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(50f * MainControl.pachinkoMultiplier * special);
                    break;
                case 6:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(10f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(10f * MainControl.pachinkoMultiplier * special);
                    break;
                case 7:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(10f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(10f * MainControl.pachinkoMultiplier * special);
                    break;
                case 8:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(10f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(10f * MainControl.pachinkoMultiplier * special);
                    break;
                case 9:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(10f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(10f * MainControl.pachinkoMultiplier * special);
                    break;
                case 10:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(5f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(5f * MainControl.pachinkoMultiplier * special);
                    break;
                case 11:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(5f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(5f * MainControl.pachinkoMultiplier * special);
                    break;
                case 12:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(5f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(5f * MainControl.pachinkoMultiplier * special);
                    break;
                case 13:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(5f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(5f * MainControl.pachinkoMultiplier * special);
                    break;
                case 14:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(5f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(5f * MainControl.pachinkoMultiplier * special);
                    break;
                case 15:
                    body.transform.GetChild(i).GetComponent<wheelTrigger>().reward = (int)(5f * MainControl.pachinkoMultiplier * special);
                    body.transform.GetChild(16 + i).GetComponent<TextMesh>().text = "+" + (int)(5f * MainControl.pachinkoMultiplier * special);
                    break;
                default:
                    break;
            }
        }
        // The wheel starts out of position, so Update first slides it down before any spin can be
        // checked.
        inPosition = false;
        MainControl.pendingTransit = true;
        // The tutorial is skipped when progression is -1 or its hundreds digit is 1. For example,
        // 1234 / 100 = 12 and 12 % 10 = 2, so the tutorial starts.
        if (MainControl.tutorialProgression != -1 && (MainControl.tutorialProgression / 100) % 10 != 1)
        {
            TutorialHandler.tutorialLevel = 5;
            TutorialHandler.initiate = true;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // While the wheel is in position, a spin is checked for stopping. Otherwise, once no
        // chances remain, the wheel rises at 25 units per second until its world y reaches 114.6.
        if (inPosition)
        {
            if (turning && !justStart)
            {
                checkFinish();
            }
            else if (chance <= 0)
            {
                if (transform.position.y < 114.6f)
                {
                    transform.Translate(Vector3.up * Time.deltaTime * 25f);
                }
                else
                {
                    // Leaving ends the wheel game, releases the transit hold, and activates the
                    // parent's child 1.
                    gameObject.SetActive(false);
                    MainControl.pendingTransit = false;
                    MainControl.wheelgame = false;
                    transform.parent.GetChild(1).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // The wheel slides down at 25 units per second until its local y reaches 17.38.
            if (transform.localPosition.y > 17.38f)
            {
                transform.Translate(Vector3.down * Time.deltaTime * 25f);
            }
            else
            {
                inPosition = true;
            }
        }
    }
    /// <summary>
    /// Invoked one second after TurnWheel so checkFinish starts watching the wheel's speed.
    /// </summary>
    private void started()
    {
        justStart = false;
    }
    public void TurnWheel()
    {
        turning = true;
        justStart = true;
        // Integer Random.Range gives a torque magnitude from 275 to 399 along the back axis.
        body.AddTorque(Vector3.back * Random.Range(275, 400));
        // Until started runs, Update skips checkFinish, so the wheel has time to spin up before
        // its speed is tested.
        Invoke("started", 1f);
        if (MainControl.tutorialProgression != -1 && (MainControl.tutorialProgression / 100) % 10 != 1)
        {
            TutorialHandler.direction = false;
        }
    }
    /// <summary>
    /// Waits for the wheel to stop and then exposes the reward triggers. After a trigger sets
    /// finish, it waits one more second before hiding them again and ending the spin.
    /// </summary>
    private void checkFinish()
    {
        if (!finish)
        {
            // Below 0.05 the remaining spin is zeroed, and the triggers are enabled on every step
            // until one of them pays.
            if (body.angularVelocity.magnitude < 0.05f)
            {
                body.angularVelocity = Vector3.zero;
                for (int i = 0; i < 16; i++)
                {
                    body.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            time += Time.deltaTime;
            if (time > 1f)
            {
                time = 0;
                finish = false;
                // Clearing turning lets Update either leave when chance is 0 or wait for the next
                // TurnWheel call.
                turning = false;
                for (int i = 0; i < 16; i++)
                {
                    body.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }
}
