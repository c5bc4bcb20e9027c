/*
 * Runs the whole machine: Start fills a pool of pachinko balls, Update turns the first touch into
 * touchDown and a world-space touchVector, and FixedUpdate applies that input to whichever game
 * gameMode selects (0 pachinko, 1 UFO catcher, 2 cannon, 3 bonus, 4 pinball, going by the info
 * texts). Game changes run through static flags shared with other classes: a target mode is taken
 * from waitingTransit or set directly, transit blocks gameplay, switchGateOp shuts sg1 and sg2 and
 * hides the old game, GateOpen runs one second later and activates transitMode, and switchGateOpen
 * reopens and clears transit. Each start*Bgm method stops every running coroutine, fades the other
 * three music sources and ramps its own up. The payout and configuration statics are read here to
 * size rewards, rates and text, and other classes also read and write them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainControl : MonoBehaviour {
    /// <summary>
    /// Start picks the pool's material by ballmode, and ballmode also indexes
    /// ballCounter.ballcount, so the ball look and the stock that is spent both follow the same
    /// index.
    /// </summary>
    public Material[] ballMaterial = new Material[3];
    public AudioSource flippersound;
    public AudioSource bgm;
    public AudioSource actionbgm;
    public AudioSource dobBgm;
    public AudioSource homebgm;
    public AudioSource minigamesOutput;
    public AudioSource transitionSound;
    public AudioSource ufoMoveSound;
    public Text gameInfo;
    public Slider powerbar;
    public Transform spawnpoint;
    public Transform spawnpoint2;
    public Transform UFOmachine;
    public Transform cannon;
    public Transform cannonspawn;
    public Transform bonusMouth;
    public Transform bonusSpawn1;
    public Transform bonusSpawn2;
    public Transform flippepL;
    public Transform flipperR;
    public Transform wheel;
    public Transform sg1;
    public Transform sg2;
    public Transform slot;
    public Transform jp;
    public Transform pSpawn1;
    public Transform pSpawn2;
    public Transform UI;
    public SpriteRenderer black;
    public GameObject ball;
    public GameObject bonusBall;
    public GameObject pball;
    public GameObject cannonball;
    public GameObject pachinkoMode;
    public GameObject shootingmode;
    public GameObject bonusmode;
    public GameObject pinballmode;
    public GameObject ufomode;
    public GameObject booster1;
    public GameObject booster2;
    public GameObject notice1;
    public GameObject notice2;
    public GameObject notice3;
    public GameObject notice4;
    /// <summary>
    /// startAds and adsMode are a one-frame request: shotBall sets them, and the next Update clears
    /// startAds and passes adsMode to AdsStart.
    /// </summary>
    public static bool startAds = false;
    public static int adsMode = 0;
    public ParticleSystem smoke;
    public abilityHandler ability;
    public Adshandler adsHandler;
    /// <summary>
    /// Number of pachinko balls made in Start; shotBall can only fire while at least one of them is
    /// inactive.
    /// </summary>
    public static int poolamount = 50;
    /// <summary>
    /// True from a touch's Began phase until it ends or no touch remains; Turn and FixedUpdate read
    /// it, and only Update writes it here.
    /// </summary>
    public static bool touchDown = false;
    float inputValue;
    /// <summary>
    /// One timer shared by the modes: the firing cooldown in modes 0 and 2 and the launch interval
    /// in mode 4; it is reset only when something fires, not on a mode change.
    /// </summary>
    float time;
    /// <summary>
    /// Drives the rotation of the info text in InfoUpdate; it is not reset on a mode change, so a
    /// new mode can start partway through its cycle.
    /// </summary>
    float infoTime;

    /// <summary>
    /// Euler target that turnReset rotates this object back to whenever nothing is aiming it.
    /// </summary>
    public static Vector3 wheelResetPos = new Vector3(-90,0,-180);
    public static bool wheelgame = false;
    public float turnSpeed = 10f;
    /// <summary>
    /// Size of the push along plus or minus x given to each pachinko ball as it leaves its spawn
    /// point.
    /// </summary>
    public float force = 150f;
    public float cannonforce = 400f;

    /// <summary>
    /// World-space touch point with z forced to this object's z, so LookAt turns the object within
    /// its own z plane.
    /// </summary>
    Vector3 touchVector = new Vector3();
    /// <summary>
    /// Reused Euler angles for the cannon and bonusMouth rotations set in Turn.
    /// </summary>
    Vector3 gameDirections = new Vector3();

    /// <summary>
    /// boostball components of booster1 and booster2; in mode 0 Turn sets their force from the aim
    /// angle.
    /// </summary>
    boostball poweradjust;
    boostball poweradjust2;

    /// <summary>
    /// Stays true from the start of a game change until switchGateOpen finishes; while it is true
    /// FixedUpdate runs no gameplay input.
    /// </summary>
    public static bool transit = false;
    /// <summary>
    /// While true and no notice is waiting, FixedUpdate holds the gate steps where they are.
    /// </summary>
    public static bool pendingTransit = false;

    /// <summary>
    /// When set, shotBall sends each ball from spawnpoint or spawnpoint2 with even odds instead of
    /// always from spawnpoint.
    /// </summary>
    public static bool doubegun = false;

    public static bool homemenu = false;

    /// <summary>
    /// Once switchGateOp has scheduled GateOpen it sets close, so the wait is scheduled only once.
    /// If close is already true when the gates shut, GateOpen is never scheduled, the gates stay
    /// shut and the panel chosen by uicalled is shown.
    /// </summary>
    public static bool close=false;
    /// <summary>
    /// Set by GateOpen and cleared by switchGateOpen; during a transit it picks between shutting
    /// and reopening.
    /// </summary>
    public static bool gateClosed = false;
    Color blackColor;
    public static int gameMode = 0;

    public static int ballmode = 0;
    /// <summary>
    /// Mode that GateOpen will activate; gameMode takes this value once GateOpen runs.
    /// </summary>
    public static int transitMode = 0;

    /// <summary>
    /// -1 means no notice is waiting; any other value makes the next transit frame spawn that
    /// mode's notice before the gates move.
    /// </summary>
    public static int noticeOn = -1;

    /// <summary>
    /// Panel to show once the gates are shut with close preset: values 1 to 5 activate fixed
    /// children of UI, 6 shows page ads, and it returns to -1 after one use.
    /// </summary>
    public static int uicalled = -1;

    public List<GameObject> balls;

    /// <summary>
    /// Balls still to be credited; CheckIfaddBall moves them into the stock in chunks, one chunk
    /// per fixed step.
    /// </summary>
    public static int addball = 0;

    public static int bonusBallAmount;
    public static int pinballAmount;
    public static int UFOchance;

    //payout
    public static int jpMultipler = 1;
    public static int jpReward = 1000;
    public static int bonusJp = 1000;
    public static int pinBallJP = 1000;
    public static int UfoJP = 500;

    public static int tutorialProgression;

    public static float doublegunCharge = 0.01f;

    //gamesConfiguration
    public static float pachinkoMultiplier=1;
    public static float slotBonusChance = 1f;
    public static float spawnTime=1.5f;
    public static int cannondamage;
    public static float cannonrate = 1f;
    public static float shootingMultipler=1;
    /// <summary>
    /// Per-game reward factors. Indices used here: 0 pachinko jackpot, 1 UFO, 2 shooting
    /// multiplier, 3 pinball, 4 bonus, 5 double gun charge.
    /// </summary>
    public static int[] weekbonus = new int[9] { 1, 1, 1, 1, 1, 1, 1, 1,1 };

    /// <summary>
    /// Target modes waiting their turn; FixedUpdate dequeues one only while pachinkoMode is active,
    /// so a queued change starts only from pachinko.
    /// </summary>
    public static Queue<int> waitingTransit;

    /// <summary>
    /// Turns collisions back on between layer 9 and layers 8, 0 and 9. startShooting and startBonus
    /// switch some of these pairs off, and startPachinko, startUFO and startPinBall each restore
    /// all three.
    /// </summary>
    void startPachinko() {
        Physics.IgnoreLayerCollision(9, 8, false);
        Physics.IgnoreLayerCollision(9, 0, false);
        Physics.IgnoreLayerCollision(9, 9, false);
        startBgm();
    }

    void startUFO() {
        Physics.IgnoreLayerCollision(9, 8, false);
        Physics.IgnoreLayerCollision(9, 0, false);
        Physics.IgnoreLayerCollision(9, 9, false);

        // The int overload of Random.Range leaves out its upper bound, so UFOchance 5 gives 2, 3
        // or 4 chances.
        UFOmechanism.gamechance = Random.Range(2, UFOchance);
        startDBgm();
    }

    void startPinBall() {
        Physics.IgnoreLayerCollision(9, 8, false);
        Physics.IgnoreLayerCollision(9, 0, false);
        Physics.IgnoreLayerCollision(9, 9, false);
        // balldie starts equal to ballcount, so pinballMechanism begins a round with as many balls
        // to lose as to launch; with pinballAmount 6 both are 2 to 5.
        pinballMechanism.ballcount = Random.Range(2, pinballAmount);
        pinballMechanism.balldie = pinballMechanism.ballcount;
        pinballMechanism.score = 0;
        pinballMechanism.gamestart = true;
        startActionMusic();
    }

    void startShooting() {
        Physics.IgnoreLayerCollision(9, 8, true);
        Physics.IgnoreLayerCollision(9, 9, true);
        startActionMusic();
    }

    void startBonus() {
        Physics.IgnoreLayerCollision(9, 0, true);
        // With bonusBallAmount 6 the round gets 3, 4 or 5 balls, and ballin starts at the same
        // count as ballCount.
        var ballCount = Random.Range(3, bonusBallAmount);
        bonusMechanism.ballCount = ballCount;
        bonusMechanism.ballin=ballCount;
        startDBgm();
    }
    /// <summary>
    /// The pool balls are children of pachinkoMode, so hiding that object also hides them, and
    /// shotBall's activeInHierarchy test then sees every ball as unavailable.
    /// </summary>
    void Start() {
        balls = new List<GameObject>();
        waitingTransit = new Queue<int>();
        for (int i = 0; i < poolamount; i++) {
            GameObject _tempBall;
            _tempBall = Instantiate(ball) as GameObject;
            // The material is set once, when the ball is made; within this class a later ballmode
            // change does not recolour pooled balls.
            _tempBall.GetComponent<MeshRenderer>().material = ballMaterial[ballmode];
            _tempBall.SetActive(false);
            _tempBall.transform.SetParent(pachinkoMode.transform);

            balls.Add(_tempBall);
        }
        poweradjust = booster1.GetComponent<boostball>();
        poweradjust2 = booster2.GetComponent<boostball>();
        // The screen overlay starts fully transparent; switchGateOp raises its alpha to 1 and
        // switchGateOpen lowers it to 0.
        blackColor = new Color(0, 0, 0, 0);
        if (bgm != null) {
            bgm.Play();
            StartCoroutine(bgmStart());
        }
    }


    //Gameplay mecanism

    void transitNotice(int mode) {
        // Spawns the notice for modes 1 to 4 and clears noticeOn so it spawns only once. Any other
        // value, 0 included, spawns nothing and leaves noticeOn unchanged.
        switch (mode) {
            case 1:
                Instantiate(notice1);
                noticeOn = -1;
                break;
            case 2:
                Instantiate(notice2);
                noticeOn = -1;
                break;
            case 3:
                Instantiate(notice3);
                noticeOn = -1;
                break;
            case 4:
                Instantiate(notice4);
                noticeOn = -1;
                break;
        }
    }

    /// <summary>
    /// StopAllCoroutines halts any ramp or fade still running on this component, including ones
    /// from an earlier start call, before new ones begin. It does not cancel a GateOpen scheduled
    /// with Invoke.
    /// </summary>
    public void startActionMusic() {
        StopAllCoroutines();
        StartCoroutine(bgmFade());
        StartCoroutine(HbgmFade());
        StartCoroutine(DbgmFade());
        actionbgm.Play();
        StartCoroutine(AbgmStart());
    }

    public void startBgm() {
        StopAllCoroutines();
        StartCoroutine(AbgmFade());
        StartCoroutine(HbgmFade());
        StartCoroutine(DbgmFade());
        bgm.Play();
        StartCoroutine(bgmStart());
    }

    public void startHBgm() {
        StopAllCoroutines();
        StartCoroutine(AbgmFade());
        StartCoroutine(bgmFade());
        StartCoroutine(DbgmFade());
        homebgm.Play();
        StartCoroutine(HbgmStart());
    }

    public void startDBgm() {
        StopAllCoroutines();
        StartCoroutine(AbgmFade());
        StartCoroutine(bgmFade());
        StartCoroutine(HbgmFade());
        dobBgm.Play();
        StartCoroutine(DbgmStart());
    }

    /// <summary>
    /// Ramps up by deltaTime/10 per frame until the volume reaches half of adjustments.volume. With
    /// adjustments.volume 1 that is 0 to 0.5 at 0.1 per second, about 5 seconds.
    /// </summary>
    IEnumerator DbgmStart() {
        while (dobBgm.volume < adjustments.volume / 2) {
            dobBgm.volume += Time.deltaTime / 10;
            yield return null;
        }
    }
    /// <summary>
    /// Lowers the volume at the same 0.1 per second and stops playback once it reaches 0. A source
    /// already at 0 exits at once without Stop being called.
    /// </summary>
    IEnumerator DbgmFade() {
        while (dobBgm.volume > 0) {
            dobBgm.volume -= Time.deltaTime / 10;
            if (dobBgm.volume <= 0) {
                dobBgm.Stop();
            }
            yield return null;
        }
    }
    IEnumerator HbgmStart() {
        while (homebgm.volume < adjustments.volume / 2) {
            homebgm.volume += Time.deltaTime / 10;

            yield return null;
        }
    }

    IEnumerator HbgmFade() {
        while (homebgm.volume > 0) {
            homebgm.volume -= Time.deltaTime / 10;
            if (homebgm.volume <= 0) {
                homebgm.Stop();
            }
            yield return null;
        }
    }
    IEnumerator bgmStart() {
        while (bgm.volume < adjustments.volume / 2) {
            bgm.volume += Time.deltaTime / 10;

            yield return null;
        }
    }

    IEnumerator bgmFade() {
        while (bgm.volume > 0) {
            bgm.volume -= Time.deltaTime / 10;
            if (bgm.volume <= 0) {
                bgm.Stop();
            }
            yield return null;
        }
    }



    IEnumerator AbgmStart() {
        while (actionbgm.volume < adjustments.volume / 2) {
            actionbgm.volume += Time.deltaTime / 10;

            yield return null;
        }
    }

    IEnumerator AbgmFade() {
        while (actionbgm.volume > 0) {
            actionbgm.volume -= Time.deltaTime / 10;
            if (actionbgm.volume <= 0) {
                actionbgm.Stop();
            }
            yield return null;
        }
    }
    // Update is called once per frame
    void Update () {
        // This counter grows every frame, and shotBall compares it with 600 to decide when to ask
        // for an ad.
        Adshandler.time += Time.deltaTime;
        // The home menu reuses the gate sequence. With no transit running it starts one to the
        // current mode with close preset, so the gates shut without loading a new mode. During a
        // transit it waits until the gates are no longer closed, and a load already scheduled
        // behind shut gates waits until the menu is closed.
        if(homemenu) {
            if (transit) {
                if (!gateClosed)
                {
                    close = true;
                    CancelInvoke("GateOpen");
                    homemenu = false;
                }
            } else {
                close = true;
                transit = true;

                transitMode =gameMode;
                homemenu = false;
            }
        }

        if (startAds)
        {
            startAds = false;
            adsHandler.AdsStart(adsMode);
        }
       // Only touch 0 is read, so other fingers are ignored. A Stationary phase keeps the last
       // touchVector and touchDown, and a Canceled touch stays held until the touch count falls to
       // 0.
       if (Input.touchCount > 0) {
            var touch = Input.GetTouch(0);
            switch (touch.phase) {
                case TouchPhase.Began:
                    touchDown = true;
                    touchVector.Set(touch.position.x, touch.position.y, 0);
                    // The screen point is converted to world space, then its z is replaced so
                    // aiming stays in this object's plane.
                    touchVector = Camera.main.ScreenToWorldPoint(touchVector);
                    touchVector.z = transform.position.z;
                    break;
                case TouchPhase.Moved:
                    touchVector.Set(touch.position.x, touch.position.y, 0);
                    touchVector = Camera.main.ScreenToWorldPoint(touchVector);
                    touchVector.z = transform.position.z;
                    break;
                case TouchPhase.Ended:
                    touchDown = false;
                    break;
            }
        } else {
            touchDown = false;
        }
    }

    /// <summary>
    /// Called from FixedUpdate, so infoTime grows by the fixed step. The checks run from the
    /// highest threshold down, so the text changes only when a threshold is crossed, and only the
    /// top branch restarts the cycle. In mode 0 the text goes PACHINKO at 3 s, JACKPOT at 6 s,
    /// DOBx2 at 9 s when the multiplier is at least 2, FEVER at 12 s during fever, and the
    /// multiplier at 15 s, which also resets the cycle.
    /// </summary>
    void InfoUpdate() {
        infoTime += Time.deltaTime;
        switch (gameMode) {
            case 0:
                if (infoTime > 15f) {
                    gameInfo.text ="MULITPLER X" +pachinkoMultiplier;
                    infoTime = 0f;
                } else if (slotMechanism.fever && infoTime > 12f) {
                    gameInfo.text ="!!FEVER!!";
                } else if (eventTrigger.multipler >= 2 && infoTime > 9f) {
                    gameInfo.text ="!!DOBx2!!";
                } else if (infoTime > 6f) {
                    // With jpReward 1000, jpMultipler 1 and weekbonus[0] 1 this shows JACKPOT
                    // 1000.
                    gameInfo.text ="JACKPOT " + jpReward * jpMultipler *weekbonus[0];
                } else if (infoTime > 3f) {
                    gameInfo.text ="!!PACHINKO!!";
                } 
                
                break;
            case 1:
                if (infoTime > 6f) {
                    gameInfo.text ="BINGO " + UfoJP*weekbonus[1];
                    infoTime = 0f;
                } else if (infoTime > 3f) {
                    gameInfo.text ="!!UFO CATCHER!!";
                }
                
                break;
            case 2:
                if (infoTime > 9f) {
                    gameInfo.text ="MULTIPLER X" + shootingMultipler * weekbonus[2];
                    infoTime = 0f;
                } else if (infoTime > 6f) {
                    gameInfo.text ="DAMAGE " + cannondamage;
                } else if (infoTime > 3f) {
                    gameInfo.text ="!!CANNON GAME!!";
                } 
                break;
            case 3:
                if (infoTime > 6f) {
                    gameInfo.text ="JACKPOT " + bonusJp*weekbonus[4];
                    infoTime = 0f;
                } else if (infoTime > 3f) {
                    gameInfo.text ="!!BONUS GAME!!";
                } 
                break;
            case 4:
                if (infoTime > 6f) {
                    gameInfo.text ="JACKPOT " + pinBallJP*weekbonus[3];
                    infoTime = 0f;
                } else if (infoTime > 3f) {
                    gameInfo.text ="!!PINBALL!!";
                }
                break;
        }
    }
    /// <summary>
    /// Each fixed step the pending balls are credited and the info text is refreshed first. Then,
    /// outside a transit, input for the current mode is handled and the method returns. Otherwise a
    /// queued change is started or the running transit moves one step forward.
    /// </summary>
    void FixedUpdate() {
        CheckIfaddBall();

        InfoUpdate();
        //wheel turn mecanism
        if (wheelgame) {
            // Once the wheel's parent is hidden, PachinoRetrieve slides the slot away and then
            // shows the wheel parent. Aiming begins only when the wheel is idle, in position and
            // has turns left.
            if (!wheel.parent.gameObject.activeSelf) {
                PachinoRetrieve();
            } else if (!wheelMechanism.turning && wheelMechanism.chance > 0 && wheelMechanism.inPosition) {
                if (touchDown) {
                    transform.LookAt(touchVector, transform.up);
                    // Heading of forward in degrees, taken clockwise from plus y: forward (1,0,0)
                    // gives 90 and (-1,0,0) gives -90, within -180 to 180.
                    float a = Mathf.Atan2(transform.forward.x, transform.forward.y) *
                                          Mathf.Rad2Deg;
                    if (a < 0) {
                        // The wheel turns 40 degrees a second about z, but only while the aim is
                        // on the negative side.
                        wheel.Rotate(Vector3.forward * Time.deltaTime * 40);
                    }
                    wheelMechanism.down = true;
                } else {
                    if (wheelMechanism.down) {
                        wheelMechanism.down = false;
                        // TurnWheel runs once per release, because down is cleared before the
                        // call.
                        wheel.parent.GetComponent<wheelMechanism>().TurnWheel();

                    } 
                }
            }
        } 
        if (!transit) {
            // Gameplay runs when nothing is queued, or when something is queued but pachinkoMode
            // is hidden; in the second case the queued change waits until pachinko is active
            // again.
            if (waitingTransit.Count == 0||!pachinkoMode.activeSelf) { 
                Turn();
                switch (gameMode) {
                    case 0:
                        if (!wheelgame) {
                            time += Time.deltaTime;
                            if (touchDown) {
                                shotBall(time);
                            }
                        }
                        break;
                    case 2:
                        if (touchDown&&shootingMechanism.cannonReady) {
                            time += Time.deltaTime;
                            shotCannon(time);
                        }
                        break;
                    case 4:
                        time += Time.deltaTime;
                        // Every 5 seconds, when balls remain and ballpos is false, the shooter is
                        // told to move and a launch is requested; shotpBall then fires once
                        // ballpos becomes true.
                        if (time > 5 && pinballMechanism.ballcount > 0 && !pinballMechanism.ballpos) {
                            time = 0;
                            pinballMechanism.moveshooter = true;
                            pinballMechanism.ballout = true;
                        }
                        shotpBall();
                        break;
                }
                return;
            }
        }
            //transit mechanism
            if (waitingTransit.Count != 0 && !transit) {
            // A dequeued change sets noticeOn to the same mode, so the next frame spawns its
            // notice before the gates start to move.
            if(pachinkoMode.activeSelf) { 
                transit = true;
                transitMode = waitingTransit.Dequeue();
                noticeOn = transitMode;
                }
            }
            else {
                // This runs on every transit frame: the aim eases back, any waiting notice is
                // spawned, and then the gates shut until gateClosed is set and reopen after that.
                turnReset();
                if (noticeOn != -1) {
                    transitNotice(noticeOn);
                } else if (!pendingTransit) {
                    if (!gateClosed) {
                        switchGateOp();
                    } else {
                        switchGateOpen();
                    }
                }
            } 

            
    }

    /// <summary>
    /// Turns this object toward wheelResetPos at 130 degrees a second, and the power bar follows
    /// the angle.
    /// </summary>
    void turnReset() {
        float step = 130 * Time.deltaTime;
        transform.localRotation = Quaternion.RotateTowards(transform.localRotation,Quaternion.Euler(wheelResetPos), step);
        float a = Mathf.Atan2(transform.forward.x, transform.forward.y) *
                                          Mathf.Rad2Deg;
        // The raw angle divided by 360 gives -0.5 to 0.5; the Slider clamps anything outside its
        // own min and max.
        powerbar.value = a / 360;
    }


    void Turn() {
       
        // The angle is measured before this frame's LookAt, so every mode below acts on the
        // previous step's aim.
        float a = Mathf.Atan2(transform.forward.x, transform.forward.y) *
                                          Mathf.Rad2Deg;
        switch (gameMode) {
            case 0:
                if (touchDown) {
                    if (!wheelgame) {
                        transform.LookAt(touchVector, transform.up);
                        float PowerVector;
                        // Negative angles are wrapped into 0 to 1: -90 gives 270/360 = 0.75 and 45
                        // gives 0.125.
                        if (a >= 0) {
                            PowerVector = a / 360;
                        } else {
                            PowerVector = (360 + a) / 360;
                        }
                        // At PowerVector 0.75, booster1 gets 150 + 75 = 225 and booster2 gets 150
                        // + 150 = 300.
                        poweradjust.force = 150 + PowerVector * 100;
                        poweradjust2.force = 150 + PowerVector * 200;
                        powerbar.value = PowerVector;
                    }
                } else {
                    turnReset();
                }
                break;
            case 1:
                if (touchDown) {
                    if (UFOmechanism.ballout && !UFOmechanism.balloutPos && !UFOmechanism.gamestart&&UFOmechanism.gamechance>0) {
                        ufoMoveSound.Play();
                        // The UFO claw stays inside x -18 to 17: at an edge it only moves back
                        // inwards, and the pivot always follows the touch.
                        if (UFOmachine.position.x > -18f || a > 0) {
                            if (UFOmachine.position.x < 17f || a < 0) {
                                if (a > 0) {
                                    UFOmachine.Translate(Vector3.right * Time.deltaTime * 5);
                                } else if (a < 0) {
                                    UFOmachine.Translate(Vector3.left * Time.deltaTime * 5);
                                }
                            }
                        }
                        transform.LookAt(touchVector, transform.up);
                        UFOmechanism.down = true;
                    }
                }
                else{
                    ufoMoveSound.Stop();
                    turnReset();
                    // Releasing after an aim sets gamestart. UFOmechanism.down is not cleared
                    // here, so the setting repeats each released frame.
                    if (UFOmechanism.down) {
                        UFOmechanism.gamestart = true;
                    }
                }
                break;
            case 2:
                if (shootingMechanism.cannonReady&&touchDown) { 
                    // The cannon's z rotation is the negated aim angle: an aim of 30 degrees gives
                    // -30.
                    gameDirections.Set(0, 0, -a);
                    cannon.rotation = Quaternion.Euler(gameDirections);
                    transform.LookAt(touchVector, transform.up);
                }  
                break;
            case 3:
                if (touchDown&&!bonusMechanism.ballout) {
                    // bonusMouth follows the aim only while the angle is strictly between -60 and
                    // 60; outside that range it keeps its last rotation, but down is still set.
                    if (a < 60 && a > -60) { 
                        gameDirections.Set(0, 0, a);
                        bonusMouth.rotation = Quaternion.Euler(gameDirections);
    }
                    transform.LookAt(touchVector, transform.up);
                    bonusMechanism.down = true;
                }else {
                    if (bonusMechanism.down) {
                        bonusMechanism.down = false;

                        dropball();
                    }
                }
                break;
            case 4:
                if (touchDown) {
                    // The world x of the touch chooses the flipper: a touch at positive x pushes
                    // flippepL and any other touch pushes flipperR.
                    if(touchVector.x> 0) {
                        // An upward push of 2000 applied 100 units along minus x from the object's
                        // position gives a turning force; for flipperR the offset is 100 units
                        // along plus x.
                        flippepL.GetComponent<Rigidbody>().AddForceAtPosition(Vector3.up * 2000, flippepL.transform.position - Vector3.right * 100);
                        if (!flippersound.isPlaying) {
                            // The sound starts only when it is not already playing and the
                            // flipper's local z angle is below 10.
                            if (flippepL.localEulerAngles.z < 10)
                                flippersound.Play();
                        }
                    }
                    else {
                        flipperR.GetComponent<Rigidbody>().AddForceAtPosition(Vector3.up * 2000, flipperR.transform.position - Vector3.right * -100);
                        if (!flippersound.isPlaying) {
                            if (flipperR.localEulerAngles.z < 10)
                                flippersound.Play();
                        }
                    }
                }
                break;
        }
    }

    
    /// <summary>
    /// Each fixed step lowers the overlay alpha by deltaTime/2, so a full fade from 1 takes 2
    /// seconds, clamped at 0. In mode 0 pachinko and the slot are shown again every step.
    /// </summary>
    void switchGateOpen() {
        if (!transitionSound.isPlaying) {
            transitionSound.Play();
        }
        if (gameMode == 0) {
            PachinoEmerge();
        }
        if (blackColor.a - Time.deltaTime/2 > 0f) {
            blackColor.a -= Time.deltaTime/2;
            black.color = blackColor;
        } else {
            blackColor.a = 0f;
            black.color = blackColor;
        }
        // sg1 and sg2 move 30 units a second in opposite local directions until sg1's local x
        // reaches 38.8. The final step stops the sound, clears gateClosed and transit, and hides
        // sg1, sg2 and the overlay, which ends the transit.
        if (sg1.localPosition.x < 38.8f) {
            sg1.Translate(Time.deltaTime * Vector3.left * 30);
            sg2.Translate(Time.deltaTime * Vector3.right * 30);
        } else {
            transitionSound.Stop();
            gateClosed = false;
            transit = false;
            sg1.gameObject.SetActive(false);
            sg2.gameObject.SetActive(false);
            black.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The first call only shows sg1, sg2 and the overlay, and the movement begins on the next
    /// step. In mode 0 the slot is pulled away while the overlay fades in over 2 seconds.
    /// </summary>
    void switchGateOp(){
        if (!sg1.gameObject.activeSelf) {
            sg1.gameObject.SetActive(true);
            sg2.gameObject.SetActive(true);
            black.gameObject.SetActive(true);
        }
        else {
            if (gameMode == 0) {
                PachinoRetrieve();
            }
            if (blackColor.a + Time.deltaTime / 2 <1 ) {
                blackColor.a += Time.deltaTime / 2;
                black.color = blackColor;
            } else {
                blackColor.a = 1;
                black.color = blackColor;
            }
            if (!transitionSound.isPlaying) {
                transitionSound.Play();
            }
            // When sg1's local x is 7.1 or less, this final branch repeats every step until
            // GateOpen sets gateClosed; it hides the current game and either schedules GateOpen or
            // opens the requested panel.
            if (sg1.localPosition.x > 7.1f) {
                sg1.Translate(Time.deltaTime * Vector3.right * 30);
                sg2.Translate(Time.deltaTime * Vector3.left * 30);
            } else {
                transitionSound.Stop();
                switch (gameMode) {
                    case 0:
                        pachinkoMode.SetActive(false);
                        break;
                    case 1:
                        ufomode.SetActive(false);
                        break;
                    case 2:
                        shootingmode.SetActive(false);
                        break;
                    case 3:
                        bonusmode.SetActive(false);
                        break;
                    case 4:
                        pinballmode.SetActive(false);
                        break;
                }
                // GateOpen is scheduled 1 second ahead. Setting close keeps the later steps of the
                // wait from scheduling it again.
                if (!close) {
                    Invoke("GateOpen", 1f);
                    close = true;
                } else {
                    // uicalled 2 activates UI child 10. Resetting it to -1 makes each panel
                    // request open only once.
                    if (uicalled != -1) {
                        if (uicalled == 1) {
                            UI.GetChild(4).gameObject.SetActive(true);
                        } else if (uicalled==2)
                        {
                            UI.GetChild(10).gameObject.SetActive(true);
                        } else if (uicalled == 3)
                        {
                            UI.GetChild(11).gameObject.SetActive(true);
                        } else if (uicalled == 4)
                        {
                            UI.GetChild(12).gameObject.SetActive(true);
                        }else if (uicalled == 5)
                        {
                            UI.GetChild(13).gameObject.SetActive(true);
                        }
                        else if (uicalled ==6)
                        {
                            adsHandler.ShowPageAds();
                        }
                        uicalled = -1;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shows the game for transitMode, and calls its start method only when the mode actually
    /// changes. A reopen of pinball from pinball keeps the current ball counts, for example.
    /// </summary>
    void GateOpen() {
        switch (transitMode) {
            case 0:
                if (gameMode != 0) { 
                startPachinko();
            }
                pachinkoMode.SetActive(true);
                break;
            case 1:
                // tutorialProgression holds one decimal digit per game, and a 1 in that digit
                // skips the tutorial. Here the ten-thousands digit counts: 12345 / 10000 = 1, and
                // 1 % 10 = 1, so the level-8 tutorial is skipped. A value of -1 skips every
                // tutorial.
                if (tutorialProgression != -1 && (tutorialProgression / 10000 % 10 != 1)) {
                    TutorialHandler.initiate = true;
                    TutorialHandler.tutorialLevel = 8;
                } 
                if (gameMode != 1) {
                    startUFO();
                }
                ufomode.SetActive(true);
                break;
            case 2:
                if (tutorialProgression != -1 && (tutorialProgression / 100000 % 10 != 1)) {
                    TutorialHandler.initiate = true;
                    TutorialHandler.tutorialLevel = 9;
                }
                if (gameMode != 2) {
                    startShooting();
                }
                shootingmode.SetActive(true);
                break;
            case 3:
                if (tutorialProgression != -1 && (tutorialProgression / 1000000 % 10 != 1)) {
                    TutorialHandler.initiate = true;
                    TutorialHandler.tutorialLevel = 10;
                }
                if (gameMode != 3) {
                    startBonus();
                }
                bonusmode.SetActive(true);
                break;
            case 4:
                if (tutorialProgression != -1 && (tutorialProgression / 1000 % 10 != 1)) {
                    TutorialHandler.initiate = true;
                    TutorialHandler.tutorialLevel = 6;
                }
                if (gameMode != 4) {
                    startPinBall();
                }
                pinballmode.SetActive(true);
                break;
        }
        // gameMode is switched and gateClosed set, so the next transit step in FixedUpdate runs
        // switchGateOpen. close is cleared so a later transit schedules GateOpen again.
        gameMode = transitMode;
        close = false;
        gateClosed = true;
    }

    /// <summary>
    /// Raises the slot 15 units a second, stopping its sound on each step, until its local y
    /// reaches 31.5. Then the slot is hidden and, during the wheel game, the wheel's parent is
    /// shown.
    /// </summary>
    void PachinoRetrieve() {

        if (slot.localPosition.y < 31.5) {
            slot.Translate(Time.deltaTime * Vector3.up * 15);
            slot.GetComponent<slotMechanism>().slotSound.Stop();
        } else {
            slot.gameObject.SetActive(false);
            if (wheelgame) {
                wheel.parent.gameObject.SetActive(true);
            }
        }

    }
    void PachinoEmerge() {
        pachinkoMode.SetActive(true);
        slot.gameObject.SetActive(true);
    }


    /// <summary>
    /// Each call drops at most one ball. ballout stays true until bonusMechanism clears it, and
    /// Turn ignores aiming in mode 3 until then.
    /// </summary>
    void dropball() {
        if (bonusMechanism.ballCount > 0) {
            bonusMechanism.ballout = true;

            GameObject _tempBall = Instantiate(bonusBall) as GameObject;
            _tempBall.SetActive(true);
            _tempBall.transform.SetParent(bonusmode.transform);
            if (Random.value > 0.5f) {
                _tempBall.transform.position = bonusSpawn1.position;
            } else 
            _tempBall.transform.position = bonusSpawn2.position;
            
            bonusMechanism.ballCount--;
        }


    }
    void shotCannon(float input_time) {
        // time only grows while the touch is held and the cannon is ready, and it resets only on a
        // shot. With cannonrate 1, holds of 0.6 s and then 0.5 s fire on the second hold.
        if (input_time > cannonrate && ballCounter.ballcount[ballmode]>0) {
            GameObject _tempBall;
            _tempBall = Instantiate(cannonball) as GameObject;
            _tempBall.transform.position = cannonspawn.position;
            _tempBall.transform.SetParent(shootingmode.transform);
            _tempBall.GetComponent<Rigidbody>().AddForce(cannonspawn.up * cannonforce);
            minigamesOutput.Play();
            if (!smoke.isPlaying) {
                smoke.Play();
            }
            ballCounter.ballcount[ballmode]--;
            time = 0;
        }
    }
    /// <summary>
    /// Fires from the first inactive pooled ball once time passes spawnTime and stock remains. Each
    /// shot adds doublegunCharge*weekbonus[5] to ability slot 0, capped at 1; at 0.01 that is 100
    /// shots to fill it.
    /// </summary>
    void shotBall(float input_time) {
        if (input_time > spawnTime && ballCounter.ballcount[ballmode]>0) {
            for (int i = 0; i < balls.Count; i++) {
                if (!balls[i].activeInHierarchy) {
                    // dp is the chance of using spawnpoint with a push toward minus x: 1 normally,
                    // so every ball goes there, and 0.5 while doubegun is set.
                    float dp = 1;
                    if (doubegun) {
                        dp = 0.5f;
                    }
                    if (Random.value < dp) {
                        balls[i].transform.position = spawnpoint.position;
                        balls[i].SetActive(true);
                        balls[i].GetComponent<Rigidbody>().AddForce(new Vector3(-1, 0, 0) * force);
                    } else {
                        balls[i].transform.position = spawnpoint2.position;
                        balls[i].SetActive(true);
                        balls[i].GetComponent<Rigidbody>().AddForce(new Vector3(1, 0, 0) * force);
                    }
                    
                    if (abilityHandler.abilityCharge[0] + (doublegunCharge*weekbonus[5])< 1f) { 
                        abilityHandler.abilityCharge[0] += (doublegunCharge * weekbonus[5]);
                        } else {
                            abilityHandler.abilityCharge[0] = 1;
                        }
                    
                    
                    ballCounter.ballcount[ballmode]--;
                    time = 0f;
                    break;
                }

                // This check follows the inactive test inside the loop, so it runs only for active
                // balls scanned before the first free one. Past 600 seconds it requests ad mode 0
                // below 100 balls and mode 1 otherwise.
                if (Adshandler.time > 600) {
                    if (ballCounter.ballcount[ballmode] < 100) {
                        startAds = true;
                        adsMode = 0;
                    }else if (ballCounter.ballcount[ballmode] >= 100) {
                        startAds = true;
                        adsMode = 1;
                    }
                }

            }
        }

    }
    /// <summary>
    /// Unlike the pachinko pool, each pinball is a new instance, placed at pSpawn1 or pSpawn2 with
    /// even odds. A launch uses one round ball and one ball from the main stock, and clearing
    /// ballout allows one launch per request.
    /// </summary>
    void shotpBall() {
        if (pinballMechanism.ballcount > 0 && pinballMechanism.ballout&&pinballMechanism.ballpos) {
            GameObject _tempBall;
            _tempBall = Instantiate(pball) as GameObject;
            _tempBall.transform.SetParent(pinballmode.transform);
            if (Random.value > 0.5f) {
                _tempBall.transform.position = pSpawn1.position;
            } else {
                _tempBall.transform.position = pSpawn2.position;
            }
            pinballMechanism.ballcount--;
            ballCounter.ballcount[ballmode]--;
            pinballMechanism.ballout = false;
        }
    }

    /// <summary>
    /// Credits pending balls in chunks sized by how many are left, one chunk per fixed step, so
    /// large amounts drain fast. From 250, ten steps of 10 bring it to 100 (15 steps), then 100
    /// steps of 1 follow, 115 in all. Zero or negative amounts do nothing.
    /// </summary>
    void CheckIfaddBall() {
        if (addball >1000000) {
            ballCounter.ballcount[ballmode] += 100000;
            addball -= 100000;
        } else if (addball > 100000) {
            ballCounter.ballcount[ballmode] += 10000;
            addball -= 10000;
        } else if (addball > 10000) {
            ballCounter.ballcount[ballmode] +=1000;
            addball -= 1000;
        } else if (addball > 1000) {
            ballCounter.ballcount[ballmode] += 100;
            addball -=100;
        } else if (addball > 100) {
            ballCounter.ballcount[ballmode] += 10;
            addball -= 10;
        } else if(addball>0){
            ballCounter.ballcount[ballmode]++;
            addball--;
        }
    }

    /// <summary>
    /// Stops and hides every pooled ball, then starts a transit back to pachinko with the queue
    /// emptied, so FixedUpdate runs the gate sequence on its next step.
    /// </summary>
    public void ResetGame() {
        foreach(GameObject b in balls) {
            b.GetComponent<Rigidbody>().velocity = Vector3.zero;
            b.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            b.SetActive(false);

        }
        transitMode = 0;
        transit = true;
        waitingTransit.Clear();
        ability.abilityPositionReset();
        ability.abilityOver();
        ability.abilityOver1();
        ability.abilityOver2();

        // Ability charge slots 0 to 3 are zeroed; slot 0 is the one shotBall fills.
        for(int i=0;i<4;i++) {
            abilityHandler.abilityCharge[i] = 0;
        }
        eventTrigger.multipler = 1;
        jpMultipler = 1;
        slotMechanism.fever = false;
        slotMechanism.slotchance = 0;
        bonusmode.GetComponent<bonusMechanism>().reset();
        pinballmode.GetComponent<pinballMechanism>().reset();
        ufomode.GetComponent<UFOmechanism>().resetGame();

    }
}
