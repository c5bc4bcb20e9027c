/*
 * Runs four charge-based abilities, indexed 0 to 3: Update mirrors the shared abilityCharge values
 * on child sliders 0–3 and wobbles icons in children 4–7 while an ability is full or running.
 * checkAbility fires a full charge through abilityNotice, which empties the charge and starts the
 * effect; abilities 0–2 are cleared by end methods scheduled with Invoke, and abilityReady blocks
 * a second firing until then.
 */
using UnityEngine;
using UnityEngine.UI;
public class abilityHandler : MonoBehaviour
{
    /// <summary>
    /// Shared fill levels from 0 to 1; eventTrigger caps ability 3 at exactly 1, which the == 1
    /// checks here need in order to see it as full.
    /// </summary>
    public static float[] abilityCharge = new float[4];
    /// <summary>
    /// Seconds each timed ability lasts, passed straight to Invoke; index 3 is not read here.
    /// </summary>
    public static int[] abilityLevel = new int[4];
    bool seasameOpen;
    public Transform bumper;
    public AudioSource charged;
    /// <summary>
    /// Per-ability wobble state: direction is the swing way, active selects the 2 s swing,
    /// abilityOn keeps wobbling after activation, abilityReady blocks re-firing, sound marks the
    /// chime as played, time counts seconds into the swing.
    /// </summary>
    private bool[] direction = new bool[4];
    private bool[] active = new bool[4];
    private bool[] abilityOn = new bool[4];
    private bool[] abilityReady = new bool[4];
    private bool[] sound = new bool[4];
    private float[] time = new float[4];
    public GameObject[] abilityNotices = new GameObject[4];
    Vector3 reference = Vector3.zero;
    void Update()
    {

        for (int i = 0; i < 4; i++)
        {
            transform.GetChild(i).GetComponent<Slider>().value = abilityCharge[i];
            if (abilityCharge[i] == 1 || abilityOn[i])
            {
                if (!sound[i])
                {
                    charged.Play();
                    sound[i] = true;
                }
                float shortTime;
                // A swing lasts 1 s, or 2 s once active is set. While waiting to be used, the
                // first swing end sets active, so later swings take 2 s. After activation, a swing
                // end clears active, and the next 1 s swing end clears abilityOn and sound,
                // stopping the wobble unless the charge is full again.
                if (direction[i])
                {
                    time[i] += Time.deltaTime;
                    transform.GetChild(i + 4).Rotate(Vector3.forward * Time.deltaTime * 30);
                    if (!active[i])
                    {
                        shortTime = 1;
                    }
                    else
                    {
                        shortTime = 2;
                    }
                    if (time[i] > shortTime)
                    {
                        direction[i] = false;
                        time[i] = 0;

                        if (abilityOn[i])
                        {
                            if (active[i])
                            {
                                active[i] = false;
                            }
                            else
                            {
                                abilityOn[i] = false;
                                sound[i] = false;
                            }
                        }
                        else
                        {
                            active[i] = true;
                        }
                    }

                }
                else
                {
                    time[i] += Time.deltaTime;
                    transform.GetChild(i + 4).Rotate(Vector3.back * Time.deltaTime * 30);
                    if (!active[i])
                    {
                        shortTime = 1;
                    }
                    else
                    {
                        shortTime = 2;
                    }
                    if (time[i] > shortTime)
                    {
                        direction[i] = true;
                        time[i] = 0;
                        if (abilityOn[i])
                        {
                            if (active[i])
                            {
                                active[i] = false;
                            }
                            else
                            {
                                abilityOn[i] = false;
                                sound[i] = false;
                            }
                        }
                        else
                        {
                            active[i] = true;
                        }
                    }
                }
            }
            // Starts tutorial level 4 when a charge is full and no tutorial is initiating, unless
            // tutorialProgression is -1 or its tens digit is 1; 13 gives 13 / 10 % 10 = 1 and is
            // skipped.
            if (abilityCharge[i] == 1 && MainControl.tutorialProgression / 10 % 10 != 1 && MainControl.tutorialProgression != -1 && !TutorialHandler.initiate)
            {
                TutorialHandler.initiate = true;
                TutorialHandler.tutorialLevel = 4;
            }
        }

        // Shrinks the bumper to zero while ability 2 is on and grows it back afterwards, easing
        // over about 0.3 s with one shared velocity.
        if (seasameOpen)
        {
            bumper.localScale = Vector3.SmoothDamp(bumper.localScale, Vector3.zero, ref reference, 0.3f);
        }
        else
        {
            bumper.localScale = Vector3.SmoothDamp(bumper.localScale, Vector3.one, ref reference, 0.3f);
        }
    }
    public void checkAbility(int i)
    {

        // Only acts in game mode 0; abilityReady keeps a full charge from firing twice before its
        // end method resets it.
        if (abilityCharge[i] == 1 && MainControl.gameMode == 0)
        {
            if (!abilityReady[i])
            {
                abilityReady[i] = true;
                abilityNotice(i);
            }
            if (MainControl.tutorialProgression != -1 && MainControl.tutorialProgression / 10 % 10 != 1)
            {
                TutorialHandler.direction = false;
            }

        }

    }
    void abilityNotice(int index)
    {
        Instantiate(abilityNotices[index]);

        abilityCharge[index] = 0;
        abilityOn[index] = true;
        switch (index)
        {
            case 0:
                MainControl.doubegun = true;
                // Invoke finds the end method by this name string, so renaming abilityOver stops
                // the timed end.
                Invoke("abilityOver", abilityLevel[0]);
                break;
            case 1:
                slotMechanism.slotrick = true;
                Invoke("abilityOver1", abilityLevel[1]);
                break;
            case 2:
                seasameOpen = true;
                Invoke("abilityOver2", abilityLevel[2]);
                break;
            case 3:
                // Integer Random.Range excludes its top, so the mode is 1 to 4; if a transit is
                // running the mode is queued instead. Ability 3 has no end method, so readiness is
                // cleared here.
                if (!MainControl.transit)
                {
                    MainControl.transit = true;
                    MainControl.transitMode = Random.Range(1, 5);
                }
                else
                {
                    MainControl.waitingTransit.Enqueue(Random.Range(1, 5));
                }
                abilityReady[3] = false;
                break;
            default:
                break;
        }
    }
    public void abilityOver()
    {
        MainControl.doubegun = false;
        abilityReady[0] = false;
    }
    public void abilityOver1()
    {
        slotMechanism.slotrick = false;
        abilityReady[1] = false;
    }
    public void abilityOver2()
    {
        seasameOpen = false;
        abilityReady[2] = false;

    }
    /// <summary>
    /// Returns icons to zero rotation and clears wobble and ready flags; charges are left as they
    /// are.
    /// </summary>
    public void abilityPositionReset()
    {
        for (int i = 0; i < 4; i++)
        {
            transform.GetChild(i + 4).localRotation = Quaternion.Euler(Vector3.zero);
            direction[i] = false;
            active[i] = false;
            abilityOn[i] = false;
            abilityReady[i] = false;
            time[i] = 0;
        }
    }
}
