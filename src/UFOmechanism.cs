/*
 * Runs one claw-machine bingo round from FixedUpdate. Enabling builds a 20-ball pool and shows the
 * marked cells of a 4x4 card held in the static bingo array. The timer time2 lowers the
 * dispensers, fires balls in pairs until the pool is spent, then raises the dispensers again. Each
 * attempt begins when gamestart is set elsewhere: the claw opens, drops, closes and returns home,
 * then reset() ends the attempt and spends one of gamechance. With no chances left, checkBingo
 * pays out full lines and sets allend so that OnDisable restores the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class UFOmechanism : MonoBehaviour {
    public AudioSource tryagain;
    public AudioSource movedownsound;
    public AudioSource sucksound;

    bool checkreward = false;
    bool checkflag = false;

    /// <summary>
    /// These flags are shared with other scripts. reset() clears all of them except ballout,
    /// balloutPos and allend, which OnDisable clears.
    /// </summary>
    public static bool touch = false;
    public static bool resetC = false;
    public static bool down = false;
    public static bool gamestart = false;
    public static bool ballout = false;
    public static bool balloutPos = false;
    public static bool sucking = false;
    public static bool clawDirection = true;
    public static bool allend = false;
    /// <summary>
    /// Marks for a 4x4 card indexed 4*row+col, in the same order as the children of
    /// leftD.GetChild(1).
    /// </summary>
    public static bool[] bingo = new bool[16];
    public static bool[] showcheck = new bool[16];

    public Transform leftFipper;
    public Transform rightFlipper;
    public Transform baseUfo;
    public Transform leftD;
    public Transform rightD;
    public Transform sp1;
    public Transform sp2;
    public GameObject rewardNotice;


    float time;
    float time2;
    float finishTime = 0;

    bool ufoUp = false;

    public AudioSource bingoSound;
    bool sound = false;


    /// <summary>
    /// OnEnable draws indices 0 to 15, so all 16 slots must be filled.
    /// </summary>
    public GameObject[] ufoball = new GameObject[16];
    Vector3 originalPosition;
    /// <summary>
    /// The cell that givefreenumber marks. OnEnable leaves it at the highest unmarked index.
    /// </summary>
    int missing;
    public float spawnTime = 3;
    /// <summary>
    /// Attempts left in a round. reset() decrements it, and the payout starts when it reaches 0.
    /// </summary>
    public static int gamechance = 3;
    int ballamount = 20;
    List<GameObject> balls = new List<GameObject>();
    bool rewardOn = true;


    Vector3 reference = Vector3.zero;
    Vector3 endScale = new Vector3(2.5f, 2f, 1.13f);
    Vector3 upscale = new Vector3(0.226f, 0.226f, 0.226f);

    bool[] bingI = new bool[4];
    bool[] BingJ = new bool[4];

    void OnEnable() {

        // The pool is empty only on first enable or after a finished round, so re-enabling
        // mid-round keeps the balls and the card as they are.
        if (balls.Count == 0) {

            for (int i = 0; i < ballamount; i++) {

                GameObject temp = Instantiate(ufoball[Random.Range(0, 16)]);
                temp.SetActive(false);
                temp.transform.SetParent(transform);
                balls.Add(temp);
            }

            Transform tarR = leftD.GetChild(1);

            // Because the loop overwrites missing, with only cells 2 and 13 unmarked it ends at
            // 13. If all 16 cells are marked, missing keeps its old value.
            for (int i = 0; i < 16; i++) {
                showcheck[i] = false;
                if (bingo[i]) {
                    Transform tempS = tarR.GetChild(i);
                    tempS.localScale = upscale;
                } else {
                    Transform tempS = tarR.GetChild(i);
                    tempS.gameObject.SetActive(false);
                    missing = i;
                }
            }
            rewardOn = true;

            // Random.Range(0, 6) yields 0 to 5, so about one enable in six sets
            // MainControl.startAds and adsMode.
            if (Random.Range(0, 6) == 0) {
                MainControl.startAds = true;
                MainControl.adsMode = 4;
            }
        }
    }

    public void givefreenumber() {
        bingo[missing] = true;
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step, so every timer and speed here
    /// advances per physics step.
    /// </summary>
    void FixedUpdate() {
        if (gamestart) {
            if (!ufoUp) {
                openClaw();
            }

            downUfo();
        }


        // After the last ball, time2 keeps counting so the dispensers can be raised. suckReward
        // later zeroes it for checkBingo.
        if (!ballout) {
            time2 += Time.deltaTime;
            if (!balloutPos) {
                movedispenser();
            } else {
                balloutM(time2);
            }
        } else {
            time2 += Time.deltaTime;
            if (balloutPos) {
                movedispenser();
            }
        }

        if (checkreward) {
            checkBingo();
        }
    }


    void movedispenser() {


        // Lowering for 2.7 s at 20 units/s moves each dispenser 54 units, and moving the housing
        // at 15 units/s moves it 40.5 units.
        if (!ballout) {

            if (time2 < 2.7f) {
                leftD.Translate(Vector3.down * Time.deltaTime * 20);
                rightD.Translate(Vector3.down * Time.deltaTime * 20);
                baseUfo.Translate(Vector3.down * Time.deltaTime * 15);
                if (time2 > 1f) {
                    baseUfo.GetChild(0).localScale
                        = Vector3.SmoothDamp(baseUfo.GetChild(0).localScale, endScale, ref reference, 1.6f);
                }

            } else {
                time2 = 0;
                balloutPos = true;
                // The lowered housing position is where backCentre returns the claw after every
                // attempt.
                originalPosition = baseUfo.localPosition;
            }


        } else {

            // Waits 0.52 s, then lifts both dispensers until 3.2 s have passed.
            if (time2 < 3.2f && time2 > 0.52f) {
                leftD.Translate(Vector3.up * Time.deltaTime * 20);
                rightD.Translate(Vector3.up * Time.deltaTime * 20);
            } else if (time2 > 3.2f) {
                time2 = 0;
                balloutPos = false;
            }
        }
    }


    /// <summary>
    /// Each due call activates up to two idle balls: one from sp2 pushed along +x and one from sp1
    /// pushed along -x. With 20 balls that takes 10 intervals, just over 30 s at a spawnTime of 3,
    /// and ballout is set when index 19 goes out.
    /// </summary>
    void balloutM(float inputTime) {
        if (inputTime > spawnTime) {

            for (int i = 0; i < balls.Count; i++) {
                if (!(balls[i].activeInHierarchy)) {
                    balls[i].transform.position = sp2.position;
                    balls[i].SetActive(true);
                    balls[i].GetComponent<Rigidbody>().AddForce(new Vector3(1, 0, 0) * 1000);
                    time2 = 0;
                    if (i == balls.Count - 1) {
                        ballout = true;
                    }
                    break;

                }
            }

            for (int i = 0; i < balls.Count; i++) {
                if (!(balls[i].activeInHierarchy)) {
                    balls[i].transform.position = sp1.position;
                    balls[i].SetActive(true);
                    balls[i].GetComponent<Rigidbody>().AddForce(new Vector3(-1, 0, 0) * 1000);
                    time2 = 0;
                    if (i == balls.Count - 1) {
                        ballout = true;
                    }
                    break;
                }
            }


        }
    }

    /// <summary>
    /// One 2 s timer serves both phases. The flippers turn about 18 degrees one way while
    /// clawDirection holds. Once downUfo zeroes time and clears clawDirection, they turn back the
    /// same amount before ufoUp stops these calls.
    /// </summary>
    void openClaw() {
        time += Time.deltaTime;
        if (clawDirection) {
            if (time < 2) {
                leftFipper.Rotate(Vector3.back * Time.deltaTime * 9);
                rightFlipper.Rotate(Vector3.back * Time.deltaTime * 9);
            }

        } else {
            if (time < 2) {
                leftFipper.Rotate(Vector3.forward * Time.deltaTime * 9);
                rightFlipper.Rotate(Vector3.forward * Time.deltaTime * 9);
            } else {
                ufoUp = true;
            }
        }

    }

    void downUfo() {
        if (!touch) {
            if (!movedownsound.isPlaying) movedownsound.Play();
            baseUfo.Translate(Vector3.down * Time.deltaTime * 8f);
            if (baseUfo.localPosition.y < -42.7f) {
                touch = true;
            }
        } else {
            movedownsound.Stop();
            // The first step after touch zeroes the claw timer and clears clawDirection, so
            // openClaw starts turning the flippers back.
            if (clawDirection) {
                time = 0;
                ufoTrigger.checking = false;
                clawDirection = false;
            }
            if (ufoUp) {
                backCentre();
            }


        }
    }

    /// <summary>
    /// Aligns x to within 0.5 units first, then rises. Once home, it calls suckReward on every step
    /// until reset() clears ufoUp.
    /// </summary>
    void backCentre() {
        Vector3 ufoV = baseUfo.transform.localPosition;
        if (!movedownsound.isPlaying) movedownsound.Play();
        if (ufoV.x > originalPosition.x + 0.5f) {
            baseUfo.Translate(Vector3.left * Time.deltaTime * 7);
        } else if (ufoV.x < originalPosition.x - 0.5f) {
            baseUfo.Translate(Vector3.right * Time.deltaTime * 7);
        } else if (ufoV.y < originalPosition.y) {
            baseUfo.Translate(Vector3.up * Time.deltaTime * 7);
        } else {
            movedownsound.Stop();
            clawDirection = true;
            suckReward();
        }
    }

    /// <summary>
    /// For 3.2 s this lowers both dispensers with the card shown. After that it grows each newly
    /// marked cell to upscale.
    /// </summary>
    void checkBingo() {
        if (time2 < 3.2f) {
            leftD.Translate(Vector3.down * Time.deltaTime * 20);
            leftD.GetChild(1).gameObject.SetActive(true);
            rightD.Translate(Vector3.down * Time.deltaTime * 20);
        } else {
            Transform tarR = leftD.GetChild(1);
            bool noyet = true;
            for (int i = 0; i < 16; i++) {
                // && binds before ||, so a cell grows if it is marked but hidden, or if it is
                // still flagged. A cell is done once its x scale is within 0.01 of upscale.x.
                if (bingo[i] && !(tarR.GetChild(i).gameObject.activeInHierarchy) || showcheck[i]) {
                    tarR.GetChild(i).gameObject.SetActive(true);
                    showcheck[i] = true;
                    noyet = false;
                    tarR.GetChild(i).localScale
                        = Vector3.SmoothDamp(tarR.GetChild(i).localScale, upscale, ref reference, 1.0f);

                    if (tarR.GetChild(i).localScale.x + 0.01f > upscale.x) {
                        showcheck[i] = false;
                    }
                }
            }

            // Runs only once no cell is still growing. All lines are counted before any is
            // cleared, so a full row 0 and a full column 0 give calC 2 even though they share cell
            // 0.
            if (noyet && rewardOn) {
                int calC = 0;
                for (int i = 0; i < 4; i++) {
                    bool tempb = true;
                    for (int j = 0; j < 4; j++) {
                        if (!(bingo[4 * i + j])) {
                            tempb = false;
                        }
                    }
                    if (tempb) {
                        bingI[i] = true;
                        calC++;
                    }
                }

                for (int i = 0; i < 4; i++) {
                    bool tempb = true;
                    for (int j = 0; j < 4; j++) {
                        if (!(bingo[4 * j + i])) {
                            tempb = false;
                        }
                    }
                    if (tempb) {
                        BingJ[i] = true;
                        calC++;
                    }
                }

                // Clearing the paid lines makes calC 0 on later steps. That way the award is paid
                // only once, even though this block repeats for 2 s.
                for (int i = 0; i < 4; i++) {
                    if (bingI[i]) {
                        for (int j = 0; j < 4; j++) {
                            bingo[4 * i + j] = false;
                            tarR.GetChild(4 * i + j).localScale = Vector3.zero;
                        }
                        bingI[i] = false;
                    }
                }

                for (int i = 0; i < 4; i++) {
                    if (BingJ[i]) {
                        for (int j = 0; j < 4; j++) {
                            bingo[4 * j + i] = false;
                            tarR.GetChild(4 * j + i).localScale = Vector3.zero;
                        }
                        BingJ[i] = false;
                    }
                }

                if (calC > 0) {
                    if (!sound) {
                        bingoSound.Play();
                        sound = true;
                    }

                    GameObject temp = Instantiate(rewardNotice);
                    // For calC 2, both the notice and addball get 2 × UfoJP × weekbonus[1].
                    temp.GetComponent<TextMesh>().text = "+" + MainControl.UfoJP * calC * MainControl.weekbonus[1];
                    MainControl.addball += MainControl.UfoJP * calC * MainControl.weekbonus[1];

                }


                // Two seconds later, rewardOn is cleared to stop the payout and allend lets
                // OnDisable reset the scene.
                finishTime += Time.deltaTime;
                if (finishTime > 2) {
                    MainControl.transit = true;
                    MainControl.transitMode = 0;
                    rewardOn = false;

                    allend = true;
                    finishTime = 0;


                }
            }



        }
    }

    /// <summary>
    /// Unmarks all 16 cells and hides them by zeroing their scale.
    /// </summary>
    public void resetGame() {
        Transform tarR = leftD.GetChild(1);
        for (int i = 0; i < 16; i++) {
            bingo[i] = false;

            tarR.GetChild(i).localScale = Vector3.zero;
        }
    }



    /// <summary>
    /// checkflag limits the suck sound and the delayed check to once per attempt.
    /// </summary>
    void suckReward() {
        ufoTrigger.sucking = true;
        if (!checkflag) {
            sucksound.Play();
            checkflag = true;
            // checkSucking runs once, 1 second later, unless the attempt resets first; if nothing
            // has been sucked in by then the attempt ends with the try-again sound.
            Invoke("checkSucking", 1f);
        }
        if (resetC) {
            reset();
            // reset() has already decremented gamechance at this point. Zeroing time2 restarts
            // checkBingo's 3.2 s lowering.
            if (gamechance == 0) {
                time2 = 0;
                checkreward = true;
            }
        }


    }

    /// <summary>
    /// Ends the attempt only if nothing has been sucked in and the attempt is still running.
    /// </summary>
    void checkSucking() {
        if (!sucking && gamestart) {
            resetC = true;
            sucksound.Stop();
            tryagain.Play();
        }
    }

    /// <summary>
    /// CancelInvoke stops a pending checkSucking from ending the next attempt.
    /// </summary>
    void reset() {
        CancelInvoke("checkSucking");
        time = 0;
        touch = false;
        clawDirection = true;
        ufoTrigger.checking = true;
        ufoTrigger.sucking = false;
        ufoUp = false;
        gamestart = false;
        resetC = false;
        down = false;
        gamechance--;
        sucking = false;
        checkflag = false;
    }

    /// <summary>
    /// Runs only after allend. Clearing the pool makes the next OnEnable rebuild it and redraw the
    /// card.
    /// </summary>
    void OnDisable() {
        if (allend) {
            reference = Vector3.zero;

            baseUfo.GetChild(0).localScale = new Vector3(0, 0, 0);

            baseUfo.localPosition = new Vector3(-4.9f, 40.1f, -2.2f);
            leftD.localPosition = new Vector3(-5.1f, 106.4f, 1);
            rightD.localPosition = new Vector3(-4.7f, 106.4f, 1);
            leftD.GetChild(1).gameObject.SetActive(false);
            ballout = false;
            balloutPos = false;
            time = 0;
            time2 = 0;
            foreach (GameObject gam in balls) {
                Destroy(gam);
            }
            balls.Clear();
            checkreward = false;
            allend = false;
            sound = false;
        }
    }
}
