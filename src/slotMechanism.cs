/*
 * Runs a three-reel slot machine during FixedUpdate. A queued spin in slotchance starts all reels;
 * each reel spins for four seconds, then slows onto a target angle of its stop times 360/7 degrees
 * and settles with a wobble. When the outer reels match and the middle differs, the middle reel
 * keeps spinning for a "battle". A random effort roll against a per-symbol difficulty then decides
 * whether the middle reel also matches. Once all three reels settle, a triple match pays a reward
 * picked by the symbol, with separate tables for normal and fever play. Three popups (boost,
 * chance counter, announcement) grow and shrink through SmoothDamp, driven by flag pairs that
 * FixedUpdate checks every step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class slotMechanism : MonoBehaviour
{
    public AudioSource slotSound;
    public AudioSource slotstopSound;
    public AudioSource slotchancesound;
    public AudioSource slotfever;
    public AudioSource wheelSound;
    public AudioSource x2Sound;
	public AudioSource tryagain;
    /// <summary>
    /// Three reel transforms, indexed 0 to 2 like the per-reel arrays below.
    /// </summary>
    public Transform[] rolls;
    /// <summary>
    /// Starting reel speed that every reel is reset to when a spin begins.
    /// </summary>
    public float speed2 = 0.0f;
    /// <summary>
    /// Per-reel target angle in degrees, current speed, and delay before stopping (always 4 seconds
    /// here).
    /// </summary>
    private float[] slotEndPosition;
    private float[] speed;
    private float[] time;
    /// <summary>
    /// Set at spin start when the outer reels will match, and cleared in checkReward.
    /// </summary>
    public static bool willHaveNotice = false;
    /// <summary>
    /// Count of queued spins. Other scripts add to it, and checkSlots takes one per spin.
    /// </summary>
    public static int slotchance = 0;
    public GameObject reward;
    public GameObject heart;
    public GameObject wheelChance;
    public GameObject JP;
    public GameObject DOB;
    public GameObject feverNotice;
    public MainControl maincontrol;
    /// <summary>
    /// While set, spins draw one symbol for all three reels, just as in fever.
    /// </summary>
    public static bool slotrick= false;

    /// <summary>
    /// Target scale and SmoothDamp velocity pairs for the boost popup, the chance counter and the
    /// announcement. Each pair is reset whenever its popup changes direction.
    /// </summary>
    private Vector3 endScale;
    private Vector3 reference;
    private Vector3 endScale2;
    private Vector3 reference2;
    private Vector3 endScale3;
    private Vector3 reference3;
    /// <summary>
    /// Re-armed at every spin so the announcement sound plays only once per spin.
    /// </summary>
    private bool chanceSound = true;
    /// <summary>
    /// slotstart marks the fast spinning phase and slotfinish the stopping phase. nextMech first
    /// marks that the stop has been scheduled, then stays set until shake's first call. slotdone
    /// marks a reel that has settled.
    /// </summary>
    private bool[] slotstart;
    private bool[] slotfinish;
    private bool[] nextMech;
    private bool[] slotdone;
    private bool running = false;
    /// <summary>
    /// battle means the outer reels match and the middle differs. battlestart is set by battleSlot
    /// once the middle may stop. battleResult latches so the boost, the announcement and the
    /// battleSlot invoke fire only once.
    /// </summary>
    private bool battle = false;
    private bool battlestart = false;
    private bool battleResult = false;
    private bool movedown = false;
    /// <summary>
    /// The middle reel matches when effort is at least difficulty.
    /// </summary>
    private int difficulty = 0;
    private int effort = 0;
    /// <summary>
    /// The last symbol drawn in checkSlots, which is reel 2's symbol.
    /// </summary>
    private int rewardGet = 0;
    /// <summary>
    /// chanceflag means the first step of the current grow or shrink has been done, chanceflag2
    /// means the counter is fully shown, chanceflag3 means growing is in progress, and chanceflag4
    /// means shrinking is in progress.
    /// </summary>
    private bool chanceflag = false;
    private bool chanceflag2 = false;
    private bool chanceflag3 = false;
    private bool chanceflag4 = false;
    /// <summary>
    /// booststart and boostEnd are requests from the battle, boostflag marks that the first step
    /// has been done, boostflag2 means the popup is fully shown, and boostRequest stays set until
    /// the popup has shrunk away.
    /// </summary>
    private bool booststart = false;
    private bool boostEnd = false;
    private bool boostRequest = false;
    private bool boostflag = false;
    private bool boostflag2 = false;
    private bool announceStart = false;
    private bool announceDirection = true;
    /// <summary>
    /// Latch so that checkReward runs only once per spin.
    /// </summary>
    private bool resultCheck = false;
    public static bool fever = false;

    private GameObject slotBoost;
    private GameObject slotChanceCounter;
    private GameObject chanceAnnouncement;

    // Start is called before the first frame update
    private void Start()
    {
        // All per-reel arrays hold three entries. The popups start at zero scale and assume child
        // order 0 boost, 1 counter, 2 announcement.
        slotEndPosition = new float[3];
        speed = new float[3];
        time = new float[3];
        slotstart = new bool[3];
        slotfinish = new bool[3];
        nextMech = new bool[3];
        slotdone = new bool[3];
        for (int i = 0; i < 3; i++)
        {
            slotEndPosition[i] = 0.0f;
            slotstart[i] = false;
            slotfinish[i] = false;
            nextMech[i] = false;
            slotdone[i] = false;
            speed[i] = speed2;
            time[i] = 4.0f;
        }
        slotBoost = transform.GetChild(0).gameObject;
        slotBoost.transform.localScale = Vector3.zero;
        slotChanceCounter = transform.GetChild(1).gameObject;
        slotChanceCounter.transform.localScale = Vector3.zero;
        endScale = new Vector3(1.2f, 1.2f, 1.2f);
        endScale2 = new Vector3(1f, 1f, 1f);
        reference = Vector3.zero;
        reference2 = Vector3.zero;
        chanceAnnouncement = transform.GetChild(2).gameObject;
        chanceAnnouncement.transform.localScale = Vector3.zero;
        reference3 = Vector3.zero;
        endScale3 = new Vector3(8f, 8f, 8f);
    }

    /// <summary>
    /// checkSlots runs first, so a spin's flags are set before startSlots moves the reels in the
    /// same step.
    /// </summary>
    private void FixedUpdate()
    {
        checkSlots();
        startSlots();
        checkChance();
        checkBoost();
        announcement();
        // After OnEnable, the machine slides down at 10 units per second until its local y reaches
        // 8.1.
        if (movedown)
        {
            if (transform.localPosition.y > 8.1f)
            {
                transform.Translate(Vector3.down * Time.deltaTime * 10f);
            }
            else
            {
                movedown = false;
            }
        }
    }
    /// <summary>
    /// Grows the announcement to scale 8, then shrinks it to 0 and re-arms the targets for the next
    /// battle. While it plays, pendingTransit is held true on every step.
    /// </summary>
    private void announcement()
    {
        if (announceStart)
        {
            chanceAnnouncement.SetActive(true);
            MainControl.pendingTransit = true;
            if (chanceSound)
            {
                slotchancesound.Play();
                chanceSound = false;
            }
            if (announceDirection)
            {
                chanceAnnouncement.transform.localScale = Vector3.SmoothDamp(chanceAnnouncement.transform.localScale, endScale3, ref reference3, 0.5f);
                // SmoothDamp only approaches its target, so the 0.01 margin is what lets the
                // direction ever flip.
                if (chanceAnnouncement.transform.localScale.x + 0.01f > 8f)
                {
                    announceDirection = false;
                    endScale3.Set(0f, 0f, 0f);
                    reference3.Set(0f, 0f, 0f);
                }
            }
            else
            {
                // Shrinking uses a 0.3 smooth time, faster than the 0.5 used for growing.
                chanceAnnouncement.transform.localScale = Vector3.SmoothDamp(chanceAnnouncement.transform.localScale, endScale3, ref reference3, 0.3f);
                if (chanceAnnouncement.transform.localScale.x - 0.01f < 0f)
                {
                    announceDirection = true;
                    announceStart = false;
                    endScale3.Set(8f, 8f, 8f);
                    reference3.Set(0f, 0f, 0f);
                }
            }
        }
        else
        {
            chanceAnnouncement.SetActive(false);
        }
    }
    /// <summary>
    /// Shows the chance counter when more than two spins are queued and hides it when none remain.
    /// The chanceflag3 and chanceflag4 flags keep a grow or shrink running to completion once
    /// started.
    /// </summary>
    private void checkChance()
    {
        if (!chanceflag4)
        {
            if ((slotchance > 2 && !chanceflag2) || chanceflag3)
            {
                slotChancetPop(true);
                // Returning after a grow step keeps the shrink branch out of the same step.
                return;
            }
        }
        if (!chanceflag3)
        {
            if ((slotchance < 1 && chanceflag2) || chanceflag4)
            {
                slotChancetPop(false);
            }
        }
    }
    /// <summary>
    /// Grows the boost popup while a battle asks for it, then shrinks it once the middle reel
    /// stops. boostflag2 separates the two phases, so neither runs twice.
    /// </summary>
    private void checkBoost()
    {
        if (boostRequest)
        {
            if (booststart && !boostEnd && !boostflag2)
            {
                slotBoostPop(true);
            }
            else if (boostEnd && !booststart && boostflag2)
            {
                slotBoostPop(false);
            }
        }
    }
    /// <summary>
    /// First call in a direction only sets the target and resets the velocity; later calls move the
    /// scale. A 1-second smooth time is used for growing and 0.5 seconds for shrinking.
    /// </summary>
    private void slotBoostPop(bool direction)

    {
        if (direction)
        {
            if (!boostflag)
            {
                endScale.Set(1.2f, 1.2f, 1.2f);
                reference.Set(0f, 0f, 0f);
                boostflag = true;
                slotBoost.SetActive(true);
            }
            else
            {
                slotBoost.transform.localScale = Vector3.SmoothDamp(slotBoost.transform.localScale, endScale, ref reference, 1f);
            }
            // Reaching within 0.01 of 1.2 marks the popup fully shown, which stops checkBoost from
            // calling the grow branch again.
            if (slotBoost.transform.localScale.x + 0.01 > 1.2f)
            {
                boostflag = false;
                boostflag2 = true;
            }
        }
        else
        {
            if (!boostflag)
            {
                endScale.Set(0f, 0f, 0f);
                reference.Set(0f, 0f, 0f);
                boostflag = true;
            }
            else
            {
                slotBoost.transform.localScale = Vector3.SmoothDamp(slotBoost.transform.localScale, endScale, ref reference, 0.5f);
            }
            // A scale below 0.01 counts as gone: every boost flag is cleared and the popup is
            // hidden, allowing a later battle to request it again.
            if (slotBoost.transform.localScale.x - 0.01 < 0)
            {
                boostflag = false;
                boostflag2 = false;
                boostRequest = false;
                slotBoost.SetActive(false);
            }
        }

    }
    /// <summary>
    /// Same grow and shrink pattern as slotBoostPop, applied to the chance counter with a target of
    /// 1.
    /// </summary>
    private void slotChancetPop(bool direction)

    {
        if (direction)
        {
            if (!chanceflag)
            {
                endScale2.Set(1f, 1f, 1f);
                reference2.Set(0f, 0f, 0f);
                chanceflag = true;
                // chanceflag3 keeps checkChance calling the grow step even if slotchance drops
                // again before the counter has fully appeared.
                chanceflag3 = true;
                slotChanceCounter.SetActive(true);
            }
            else
            {
                slotChanceCounter.transform.localScale = Vector3.SmoothDamp(slotChanceCounter.transform.localScale, endScale2, ref reference2, 0.5f);
            }
            if (slotChanceCounter.transform.localScale.x + 0.01f > 1f)
            {
                chanceflag = false;
                chanceflag2 = true;
                chanceflag3 = false;
            }
        }
        else
        {
            if (!chanceflag)
            {
                endScale2.Set(0f, 0f, 0f);
                reference2.Set(0f, 0f, 0f);
                chanceflag = true;
                chanceflag4 = true;
            }
            else
            {
                slotChanceCounter.transform.localScale = Vector3.SmoothDamp(slotChanceCounter.transform.localScale, endScale2, ref reference2, 0.3f);
            }
            // On reaching zero the counter is marked hidden, so it can pop again when the count
            // next exceeds two.
            if (slotChanceCounter.transform.localScale.x - 0.01f < 0f)
            {
                chanceflag = false;
                chanceflag2 = false;
                chanceflag4 = false;
                slotChanceCounter.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts one queued spin when none is running and neither a scene transit nor the wheel game
    /// is active. It draws the reel symbols and decides whether a triple or a battle will follow.
    /// </summary>
    private void checkSlots()
    {
        int randomNumber = -1;
        if (slotchance > 0 && !running && !MainControl.transit && !MainControl.wheelgame)
        {
            // The spin sound restarts at the configured volume, because soundFade lowered it on
            // the previous spin.
            slotSound.volume = adjustments.volume;
            slotSound.Play();
            difficulty = 0;
            effort = 0;
            chanceSound = true;
            battle = false;
            battlestart = false;
            battleResult = false;
            running = true;
            slotchance--;
            resultCheck = false;
            if (!fever && !slotrick)
            {
                // Random.Range with ints returns 0 to 6, so each reel independently gets one of
                // seven stops.
                for (int i = 0; i < 3; i++)
                {
                    randomNumber = Random.Range(0, 7);
                    rewardGet = randomNumber;
                    // For example, stop 3 gives 3 * 360 / 7 = 154.29 degrees.
                    slotEndPosition[i] = randomNumber * 360f / 7f;
                    slotstart[i] = true;
                    slotfinish[i] = false;
                    nextMech[i] = false;
                    slotdone[i] = false;
                    speed[i] = speed2;
                    time[i] = 4.0f;
                }
            }
            else
            {
                // In fever or slotrick, one draw is shared by all three reels, so every such spin
                // is a triple and never a battle.
                randomNumber = Random.Range(0, 7);
                for (int i = 0; i < 3; i++)
                {
                    rewardGet = randomNumber;
                    slotEndPosition[i] = randomNumber * 360f / 7f;
                    slotstart[i] = true;
                    slotfinish[i] = false;
                    nextMech[i] = false;
                    slotdone[i] = false;
                    speed[i] = speed2;
                    time[i] = 4.0f;
                }
            }
            // A triple is known at the start, so other systems are told a result is pending before
            // the reels stop.
            if (slotEndPosition[0] == slotEndPosition[2] && slotEndPosition[1] == slotEndPosition[2])
            {
                MainControl.pendingTransit = true;
                willHaveNotice = true;
            }
            else if (slotEndPosition[0] == slotEndPosition[2] && slotEndPosition[0] != slotEndPosition[1])
            {
                // Outer reels match and the middle differs, so a battle follows.
                MainControl.pendingTransit = true;
                willHaveNotice = true;
                battle = true;
                // randomNumber is reel 2's symbol here, which equals reel 0's. Since effort runs
                // from 0 to 7, difficulty d wins with chance (8 - d)/8. For example, symbol 2
                // gives difficulty 1 and a 7/8 chance, while symbol 5 gives difficulty 7 and a 1/8
                // chance.
                switch (randomNumber)
                {
                    case 0:
                        difficulty = 5;
                        break;
                    case 1:
                        difficulty = 4;
                        break;
                    case 2:
                        difficulty = 1;
                        break;
                    case 3:
                        difficulty = 2;
                        break;
                    case 4:
                        difficulty = 3;
                        break;
                    case 5:
                        difficulty = 7;
                        break;
                    case 6:
                        difficulty = 6;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                battle = false;
            }
        }
    }
    /// <summary>
    /// Drives each reel through its phases on every physics step, then checks the result once all
    /// three reels have settled.
    /// </summary>
    private void startSlots()
    {
        for (int i = 0; i < 3; i++)
        {
            if (slotstart[i])
            {
                // The speed eases toward -100 while spinning, and a negative speed turns the reel
                // backward around its x axis.
                speed[i] = Mathf.Lerp(speed[i], -100f, 0.2f * Time.deltaTime);
                rolls[i].Rotate(Vector3.right * Time.deltaTime * speed[i]);
                if (!nextMech[i])
                {
                    nextMech[i] = true;
                    // Calls slotEnd0, slotEnd1 or slotEnd2 by name after four seconds. nextMech
                    // keeps the call from being scheduled again on later steps.
                    Invoke("slotEnd" + i, time[i]);
                }
            }
            else if (slotfinish[i])
            {
                if (!battle)
                {
                    // Once within 1 degree of the target, shake takes over. After shake clears
                    // nextMech, later steps keep shaking even if the wobble moves the reel off
                    // target.
                    if (Mathf.Abs(Quaternion.Angle(rolls[i].rotation, Quaternion.Euler(slotEndPosition[i], 0f, 0f))) < 1f || !nextMech[i])
                    {
                        shake(i);
                    }
                    else
                    {
                        // While stopping, the reel eases toward -60 so it slows as it searches for
                        // its target angle.
                        speed[i] = Mathf.Lerp(speed[i], -60f, 0.5f * Time.deltaTime);
                        rolls[i].Rotate(Vector3.right * Time.deltaTime * speed[i]);
                    }
                }
                else
                {
                    // In a battle the outer reels stop normally, and only the middle reel is held
                    // back.
                    if (i != 1)
                    {
                        if (Mathf.Abs(Quaternion.Angle(rolls[i].rotation, Quaternion.Euler(slotEndPosition[i], 0f, 0f))) < 1f || !nextMech[i])
                        {
                            shake(i);
                        }
                        else
                        {
                            speed[i] = Mathf.Lerp(speed[i], -60f, 0.5f * Time.deltaTime);
                            rolls[i].Rotate(Vector3.right * Time.deltaTime * speed[i]);
                        }
                    }
                    else
                    {
                        if (!battlestart)
                        {
                            // The middle keeps spinning until battleSlot sets battlestart.
                            speed[i] = Mathf.Lerp(speed[i], -60f, 0.5f * Time.deltaTime);
                            rolls[i].Rotate(Vector3.right * Time.deltaTime * speed[i]);
                            // When both outer reels have settled, effort is rolled, the boost
                            // popup and the announcement start, and battleSlot is scheduled ten
                            // seconds later. battleResult keeps this from repeating.
                            if (!battleResult && slotdone[0] && slotdone[2])
                            {
                                if (!boostRequest)
                                {
                                    boostRequest = true;
                                    booststart = true;
                                    boostEnd = false;
                                    // Random.Range(0, 8) with ints yields 0 to 7.
                                    effort = Random.Range(0, 8);
                                }
                                battleResult = true;
                                if (!announceStart)
                                {
                                    announceStart = true;
                                }
                                Invoke("battleSlot", 10f);
                            }
                                
                        }
                        else
                        {
                            if (Mathf.Abs(Quaternion.Angle(rolls[i].rotation, Quaternion.Euler(slotEndPosition[i], 0f, 0f))) < 1f || !nextMech[i])
                            {
                                shake(i);
                                // The middle reel settling starts the boost popup's shrink.
                                booststart = false;
                                boostEnd = true;
                            }
                            else
                            {
                                speed[i] = Mathf.Lerp(speed[i], -60f, 0.5f * Time.deltaTime);
                                rolls[i].Rotate(Vector3.right * Time.deltaTime * speed[i]);
                            }
                        }
                    }
                }
            }
        }
        // When all three reels have settled, the result is checked exactly once for this spin.
        if(slotdone[0] && slotdone[1] && slotdone[2] && !resultCheck)
        {
            resultCheck = true;
            checkReward();
        }
    }
    /// <summary>
    /// Pays a triple match by symbol and frees the machine for the next spin. Any other outcome
    /// just ends the spin.
    /// </summary>
    private void checkReward()
    {
        willHaveNotice = false;
        if (slotEndPosition[0] == slotEndPosition[1] && slotEndPosition[1] == slotEndPosition[2] && slotEndPosition[0] == slotEndPosition[2])
        {
            MainControl.pendingTransit = true;
            Instantiate(heart);
            if (!fever)
            {
                switch (rewardGet)
                {
                    // Symbols 0 and 4 both open the wheel with one spin; special 2 doubles every
                    // wheel amount that wheelMechanism computes.
                    case 0:
                        wheelMechanism.chance = 1;
                        wheelMechanism.special = 2;
                        wheelSound.Play();
                        Instantiate(wheelChance);
                        MainControl.wheelgame = true;
                        break;
                    case 1:
                        GameObject reward2 = Instantiate(reward);
                        // The int cast truncates, so a multiplier of 1.5 on an odd reward drops
                        // the half ball.
                        reward2.GetComponent<TextMesh>().text = "+" + (int)(adjustments.slotReward444 * MainControl.pachinkoMultiplier);
                        MainControl.addball += (int)(adjustments.slotReward444 * MainControl.pachinkoMultiplier);
                        break;
                    case 2:
                        GameObject reward3 = Instantiate(reward);
                        reward3.GetComponent<TextMesh>().text = "+" + (int)(adjustments.slotReward111 * MainControl.pachinkoMultiplier);
                        MainControl.addball += (int)(adjustments.slotReward111 * MainControl.pachinkoMultiplier);
                        break;
                    case 3:
                        x2Sound.Play();
                        Instantiate(DOB);
                        // The event multiplier doubles now and is halved by rewardMultiplerBack
                        // after slot222Duration.
                        eventTrigger.multipler *= 2;
                        maincontrol.startDBgm();
                        Invoke("rewardMultiplerBack", adjustments.slot222Duration);
                        break;
                    case 4:
                        wheelMechanism.special = 1;
                        wheelMechanism.chance = 1;
                        wheelSound.Play();
                        Instantiate(wheelChance);
                        MainControl.wheelgame = true;
                        break;
                    case 5:
                        // While fever is set, spins share one symbol and pay from the flat table
                        // below, until feverEnd runs after slot777duration.
                        fever = true;
                        Instantiate(feverNotice);
                        slotfever.Play();
                        maincontrol.startActionMusic();
                        Invoke("feverEnd", adjustments.slot777duration);
                        break;
                    case 6:
                        x2Sound.Play();
                        Instantiate(JP);
                        MainControl.jpMultipler = 2;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The fever table pays fixed amounts times pachinkoMultiplier. For example, symbol
                // 1 at a multiplier of 1.25 gives (int)50 = 50.
                switch (rewardGet)
                {
                    case 0:
                        GameObject reward1 = Instantiate(reward);
                        reward1.GetComponent<TextMesh>().text = "+" + (int)(50f * MainControl.pachinkoMultiplier);
                        MainControl.addball += (int)(50f * MainControl.pachinkoMultiplier);
                        break;
                    case 1:
                        GameObject reward2 = Instantiate(reward);
                        reward2.GetComponent<TextMesh>().text = "+" + (int)(40f * MainControl.pachinkoMultiplier);
                        MainControl.addball += (int)(40f * MainControl.pachinkoMultiplier);
                        break;
                    case 2:
                        GameObject reward3 = Instantiate(reward);
                        reward3.GetComponent<TextMesh>().text = "+" + (int)(10f * MainControl.pachinkoMultiplier);
                        MainControl.addball += (int)(10f * MainControl.pachinkoMultiplier);
                        break;
                    case 3:
                        GameObject reward4 = Instantiate(reward);
                        reward4.GetComponent<TextMesh>().text = "+" + (int)(20f * MainControl.pachinkoMultiplier);
                        MainControl.addball += (int)(20f * MainControl.pachinkoMultiplier);
                        break;
                    case 4:
                        GameObject reward5 = Instantiate(reward);
                        reward5.GetComponent<TextMesh>().text = "+" + (int)(30f * MainControl.pachinkoMultiplier);
                        MainControl.addball += (int)(30f * MainControl.pachinkoMultiplier);
                        break;
                    case 5:
                        GameObject reward6 = Instantiate(reward);
                        reward6.GetComponent<TextMesh>().text = "+" + (int)(70f * MainControl.pachinkoMultiplier);
                        MainControl.addball += (int)(70f * MainControl.pachinkoMultiplier);
                        break;
                    case 6:
                        GameObject reward7 = Instantiate(reward);
                        reward7.GetComponent<TextMesh>().text = "+" + (int)(60f * MainControl.pachinkoMultiplier);
                        MainControl.addball += (int)(60f * MainControl.pachinkoMultiplier);
                        break;

                    default:
                        break;
                }
            }
            // Clearing running lets checkSlots start the next queued spin.
            running = false;
        }
        else
        {
            running = false;
            // No match leaves nothing pending, so the transit hold is released.
            MainControl.pendingTransit = false;
        }
    }
    /// <summary>
    /// Runs ten seconds after the outer reels settle, lets the middle reel stop, and picks its
    /// target angle from the effort roll.
    /// </summary>
    private void battleSlot()
    {
        battlestart = true;
        if (effort >= difficulty)    //Final slot start stopping and equal to the first one
        {
            // This makes all three targets equal, so checkReward pays the triple for reel 2's
            // symbol.
            slotEndPosition[1] = slotEndPosition[0];
        }
        else                          //Final slot start stopping and not equal to the first  one     
        {
            tryagain.Play();
            // Each losing angle is the stop after the outer reels' symbol, taken modulo 7. For
            // example, difficulty 1 comes from symbol 2 and stops at 154.29 = 3 * 360 / 7, while
            // difficulty 6 comes from symbol 6 and wraps to 0. The middle reel therefore never
            // matches on a loss.
            switch (difficulty)
            {
                case 7:
                    slotEndPosition[1] = 308.57144f;
                    break;
                case 1:
                    slotEndPosition[1] = 154.28572f;
                    break;
                case 2:
                    slotEndPosition[1] = 205.71428f;
                    break;
                case 3:
                    slotEndPosition[1] = 257.14285f;
                    break;
                case 4:
                    slotEndPosition[1] = 102.85714f;
                    break;
                case 5:
                    slotEndPosition[1] = 51.42857f;
                    break;
                case 6:
                    slotEndPosition[1] = 0f;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Settles a reel with a damped wobble and marks it done once the wobble has died down.
    /// </summary>
    private void shake(int i)
    {
        if (nextMech[i])
        {
            // The first call replaces the stopping speed with a small -0.3, plays the stop sound,
            // and clears nextMech so later calls skip this block.
            nextMech[i] = false;
            speed[i] = -0.3f;
            slotstopSound.Play();
        }
        speed[i] = Mathf.Lerp(speed[i], 0f, 0.7f * Time.deltaTime);
        // The cosine of the fixed time swings the rotation back and forth while speed shrinks
        // toward zero.
        rolls[i].Rotate(Vector3.right * Mathf.Cos(Time.fixedTime * 12.0f) * speed[i]);
        // With a 0.02-second step, for example, speed keeps 98.6% per step, so going from -0.3 to
        // past -0.1 takes about 78 steps.
        if (speed[i] > -0.1f)
        {
            slotdone[i] = true;
        }
    }
    /// <summary>
    /// All reels share the same four-second delay, so reel 0 stopping is taken as the moment to
    /// fade the spin sound.
    /// </summary>
    private void slotEnd0()
    {
        slotstart[0] = false;
        slotfinish[0] = true;
        StartCoroutine(soundFade());
    }
    private void slotEnd1()
    {
        slotstart[1] = false;
        slotfinish[1] = true;
    }
    private void slotEnd2()
    {
        slotstart[2] = false;
        slotfinish[2] = true;
    }
    /// <summary>
    /// Each enable starts the slide down into place in FixedUpdate.
    /// </summary>
    private void OnEnable()
    {
        movedown = true;
    }
    /// <summary>
    /// Undoes the doubling from symbol 3. Normal music is restored only in game mode 0.
    /// </summary>
    private void rewardMultiplerBack()
    {
        eventTrigger.multipler /= 2;
        if(MainControl.gameMode == 0)
        {
            maincontrol.startBgm();
        }
    }
    /// <summary>
    /// Ends fever, so later spins draw symbols per reel again.
    /// </summary>
    private void feverEnd()
    {
        fever = false;
        if (MainControl.gameMode == 0)
        {
            maincontrol.startBgm();
        }
    }
    /// <summary>
    /// Lowers the volume by half of deltaTime each frame, so a volume of 1 fades out in about two
    /// seconds, then stops the sound.
    /// </summary>
    IEnumerator soundFade()
    {
        while (slotSound.volume > 0)
        {
            slotSound.volume -= Time.deltaTime / 2.0f;
            if (slotSound.volume <= 0.0f)
            {
                slotSound.Stop();
            }
            yield return null;
        }
    }
}
