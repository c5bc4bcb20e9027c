/*
 * Steps through tutorial popups in Update, with the step chosen by the static tutorialLevel while
 * the static initiate is set. In a step's show phase (direction true), its objects are activated
 * and their scale eases to one. In its hide phase they ease to zero, and once x scale drops below
 * 0.01 they are destroyed or deactivated and the step either advances or clears initiate. A show
 * phase ends on a timer or, where there is none, when direction is cleared, as okStart does. Steps
 * 3, 4, 5, 7, 8, 9 and 11 end by adding a distinct power of ten to
 * MainControl.tutorialProgression, and step 12 returns to step 0. Blocks after the switch finish
 * any step 4 or 5 popups that were left behind.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialHandler : MonoBehaviour {
    /// <summary>
    /// SmoothDamp velocities. reference2 and reference3 serve only level2 and level3, so the
    /// staggered animations in step 2 keep separate state; every other animation shares reference.
    /// </summary>
    Vector3 reference = Vector3.zero;
    Vector3 reference2 = Vector3.zero;
    Vector3 reference3 = Vector3.zero;

    public Transform controlTutorial;
    public Transform target;
    public Transform power;
    public Transform level1;
    public Transform level2;
    public Transform level3;
    public Transform slot1;
    public Transform slot2;
    public Transform ability;
    public Transform wheel;
    public Transform minigame1;
    public Transform minigame2;
    public Transform sadP;
    public Transform sadNotice;

    /// <summary>
    /// These are static, so other scripts can start a step by setting tutorialLevel and initiate.
    /// Any writer of direction, such as okStart, ends the current show phase.
    /// </summary>
    public static int tutorialLevel = 0;
    public static bool direction = true;
    public static bool initiate = false;
    /// <summary>
    /// Per-step timer in seconds. Most steps zero it when they finish.
    /// </summary>
    float time;

    /// <summary>
    /// abilityon and wheelon mark step 4 and 5 popups that the blocks after the switch may need to
    /// finish. firstOn marks that the opening steps 0 to 3 have started.
    /// </summary>
    bool abilityon = false;
    bool wheelon = false;
    bool firstOn = false;

    void Update() {

        // The switch does nothing until initiate is set, but the hand-over blocks below it still
        // run.
        if (initiate) {
            switch (tutorialLevel) {
                case 0:
                    // Marks the opening chain as started, for the cleanup block at the end of
                    // Update.
                    firstOn = true;
                    if (direction) {
                        controlTutorial.gameObject.SetActive(true);

                        controlTutorial.localScale = Vector3.SmoothDamp(controlTutorial.localScale, Vector3.one, ref reference, 0.5f);

                        // The timer grows only while MainControl.touchDown stays set, so the popup
                        // closes after 5 s of continuous touch, and releasing restarts the count.
                        // A tutorialProgression of -1 closes it at once.
                        if (MainControl.touchDown) {
                            time += Time.deltaTime;
                        } else {
                            time = 0;
                        }

                        if (time > 5 || MainControl.tutorialProgression == -1) {
                            direction = false;
                        }

                    } else {

                        // Shrinks toward zero. The check below tests only the x scale, as every
                        // step does.
                        controlTutorial.localScale = Vector3.SmoothDamp(controlTutorial.localScale, Vector3.zero, ref reference, 0.5f);

                        if (controlTutorial.localScale.x < 0.01f) {
                            // With progression at -1, the whole handler object is destroyed
                            // instead, so no later step runs.
                            if (MainControl.tutorialProgression != -1) {

                                time = 0;
                                direction = true;
                                // controlTutorial is destroyed, not hidden, and step 12 checks for
                                // it before restarting the chain.
                                Destroy(controlTutorial.gameObject);
                                tutorialLevel++;
                            } else {
                                Destroy(gameObject);
                            }

                        }

                    }
                    break;
                case 1:
                    // Target and power grow together and close after 15 s.
                    if (direction) {
                        target.gameObject.SetActive(true);
                        power.gameObject.SetActive(true);
                        target.localScale = Vector3.SmoothDamp(target.localScale, Vector3.one, ref reference, 0.5f);
                        power.localScale = Vector3.SmoothDamp(power.localScale, Vector3.one, ref reference, 0.5f);
                        time += Time.deltaTime;
                        if (time > 15) {
                            direction = false;
                        }
                    } else {
                        target.localScale = Vector3.SmoothDamp(target.localScale, Vector3.zero, ref reference, 0.5f);
                        power.localScale = Vector3.SmoothDamp(power.localScale, Vector3.zero, ref reference, 0.5f);

                        if (target.localScale.x < 0.01f) {
                            time = 0;
                            direction = true;

                            Destroy(target.gameObject);
                            Destroy(power.gameObject);

                            tutorialLevel++;
                        }

                    }
                    break;
                case 2:
                    if (direction) {

                        // The levels appear at 1, 2 and 3 s. Because the branches are exclusive,
                        // each level eases only until the next threshold passes (level3 until 10
                        // s), then holds its scale until the hide phase.
                        time += Time.deltaTime;

                        if (time > 10) {
                            direction = false;
                        } else if (time > 3) {
                            level3.gameObject.SetActive(true);
                            level3.localScale = Vector3.SmoothDamp(level3.localScale, Vector3.one, ref reference3, 0.5f);
                        } else if (time > 2) {
                            level2.gameObject.SetActive(true);
                            level2.localScale = Vector3.SmoothDamp(level2.localScale, Vector3.one, ref reference2, 0.5f);
                        } else if (time > 1) {
                            level1.gameObject.SetActive(true);
                            level1.localScale = Vector3.SmoothDamp(level1.localScale, Vector3.one, ref reference, 0.5f);
                        }

                    } else {
                        level1.localScale = Vector3.SmoothDamp(level1.localScale, Vector3.zero, ref reference, 0.5f);
                        level2.localScale = Vector3.SmoothDamp(level2.localScale, Vector3.zero, ref reference2, 0.5f);
                        level3.localScale = Vector3.SmoothDamp(level3.localScale, Vector3.zero, ref reference3, 0.5f);

                        // Only level1 is checked, and all three levels are destroyed together once
                        // it drops below 0.01.
                        if (level1.localScale.x < 0.01f) {
                            time = 0;
                            direction = true;
                            tutorialLevel++;

                            Destroy(level1.gameObject);
                            Destroy(level2.gameObject);
                            Destroy(level3.gameObject);
                        }

                    }
                    break;
                case 3:
                    if (direction) {
                        slot1.gameObject.SetActive(true);
                        slot2.gameObject.SetActive(true);
                        slot1.localScale = Vector3.SmoothDamp(slot1.localScale, Vector3.one, ref reference, 0.5f);
                        slot2.localScale = Vector3.SmoothDamp(slot2.localScale, Vector3.one, ref reference, 0.5f);
                        time += Time.deltaTime;
                        if (time > 5) {
                            direction = false;
                        }
                    } else {
                        slot1.localScale = Vector3.SmoothDamp(slot1.localScale, Vector3.zero, ref reference, 0.5f);
                        slot2.localScale = Vector3.SmoothDamp(slot2.localScale, Vector3.zero, ref reference, 0.5f);

                        // Ends the opening chain. initiate and firstOn are cleared, so the next
                        // step must be started from outside, and tutorialProgression gains 1.
                        if (slot1.localScale.x < 0.01f) {
                            time = 0;
                            direction = true;
                            initiate = false;

                            Destroy(slot1.gameObject);
                            Destroy(slot2.gameObject);
                            firstOn = false;
                            MainControl.tutorialProgression++;
                        }
                    }
                    break;



                case 4:
                    // Steps 4 and 5 have no timer, so the popup stays until direction is cleared.
                    // abilityon lets the block after the switch finish the popup if the step is
                    // left first.
                    abilityon = true;
                    if (direction) {
                        ability.gameObject.SetActive(true);
                        ability.localScale = Vector3.SmoothDamp(ability.localScale, Vector3.one, ref reference, 0.5f);
                    } else {
                        ability.localScale = Vector3.SmoothDamp(ability.localScale, Vector3.zero, ref reference, 0.5f);

                        // Step 4 ends without changing tutorialLevel, so any later step needs
                        // tutorialLevel set from outside.
                        if (ability.localScale.x < 0.01f) {
                            direction = true;
                            initiate = false;

                            Destroy(ability.gameObject);
                            // Adds 10, so a progression of 1 becomes 11.
                            MainControl.tutorialProgression += 10;
                            abilityon = false;
                        }
                    }
                    break;
                case 5:
                    // Mirrors step 4 for the wheel, with wheelon handling the hand-over.
                    wheelon = true;
                    if (direction) {
                        wheel.gameObject.SetActive(true);
                        wheel.localScale = Vector3.SmoothDamp(wheel.localScale, Vector3.one, ref reference, 0.5f);
                    } else {
                        wheel.localScale = Vector3.SmoothDamp(wheel.localScale, Vector3.zero, ref reference, 0.5f);

                        if (wheel.localScale.x < 0.01f) {
                            direction = true;
                            initiate = false;


                            Destroy(wheel.gameObject);
                            // Adds 100, so a progression of 11 becomes 111.
                            MainControl.tutorialProgression += 100;
                            wheelon = false;
                        }
                    }
                    break;
                case 6:
                    // Steps 6, 8, 9 and 10 reuse minigame1, and steps 7 and 11 reuse minigame2.
                    // These panels are therefore deactivated rather than destroyed, and their
                    // first child's Text is reset from tutorialString on every show step.
                    if (direction) {
                        minigame1.gameObject.SetActive(true);
                        minigame1.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.tutorialString[17];
                        minigame1.localScale = Vector3.SmoothDamp(minigame1.localScale, Vector3.one, ref reference, 0.5f);
                        time += Time.deltaTime;
                        if (time > 10) {
                            direction = false;
                        }
                    } else {
                        minigame1.localScale = Vector3.SmoothDamp(minigame1.localScale, Vector3.zero, ref reference, 0.5f);
                        if (minigame1.localScale.x < 0.01f) {
                            direction = true;
                            minigame1.gameObject.SetActive(false);
                            // Moves straight on to step 7 without clearing initiate.
                            time = 0;
                            tutorialLevel++;
                        }
                    }
                    break;
                case 7:
                    if (direction) {
                        minigame2.gameObject.SetActive(true);
                        minigame2.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.tutorialString[11];
                        minigame2.localScale = Vector3.SmoothDamp(minigame2.localScale, Vector3.one, ref reference, 0.5f);
                        time += Time.deltaTime;
                        if (time > 5) {
                            direction = false;
                        }
                    } else {
                        minigame2.localScale = Vector3.SmoothDamp(minigame2.localScale, Vector3.zero, ref reference, 0.5f);
                        if (minigame2.localScale.x < 0.01f) {
                            direction = true;
                            time = 0;
                            initiate = false;
                            // Adds 1000 and clears initiate, ending the run from step 6 to step 7.
                            MainControl.tutorialProgression += 1000;
                            minigame2.gameObject.SetActive(false);
                        }
                    }
                    break;
                // Steps 8 and 9 each show minigame1 with their own string for 10 s and end on
                // their own, adding 10000 and 100000 respectively.
                case 8:
                    if (direction) {
                        minigame1.gameObject.SetActive(true);
                        minigame1.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.tutorialString[9];
                        minigame1.localScale = Vector3.SmoothDamp(minigame1.localScale, Vector3.one, ref reference, 0.5f);
                        time += Time.deltaTime;
                        if (time > 10) {
                            direction = false;
                        }
                    } else {
                        minigame1.localScale = Vector3.SmoothDamp(minigame1.localScale, Vector3.zero, ref reference, 0.5f);
                        if (minigame1.localScale.x < 0.01f) {
                            direction = true;
                            time = 0;
                            initiate = false;

                            MainControl.tutorialProgression += 10000;
                            minigame1.gameObject.SetActive(false);
                        }
                    }
                    break;

                case 9:
                    if (direction) {
                        minigame1.gameObject.SetActive(true);
                        minigame1.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.tutorialString[18];
                        minigame1.localScale = Vector3.SmoothDamp(minigame1.localScale, Vector3.one, ref reference, 0.5f);
                        time += Time.deltaTime;
                        if (time > 10) {
                            direction = false;
                        }
                    } else {
                        minigame1.localScale = Vector3.SmoothDamp(minigame1.localScale, Vector3.zero, ref reference, 0.5f);
                        if (minigame1.localScale.x < 0.01f) {
                            direction = true;
                            time = 0;
                            initiate = false;

                            MainControl.tutorialProgression += 100000;
                            minigame1.gameObject.SetActive(false);
                        }
                    }
                    break;




                // Step 10 chains into step 11 in the same way that step 6 chains into step 7.
                case 10:
                    if (direction) {
                        minigame1.gameObject.SetActive(true);
                        minigame1.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.tutorialString[10];
                        minigame1.localScale = Vector3.SmoothDamp(minigame1.localScale, Vector3.one, ref reference, 0.5f);
                        time += Time.deltaTime;
                        if (time > 10) {
                            direction = false;
                        }
                    } else {
                        minigame1.localScale = Vector3.SmoothDamp(minigame1.localScale, Vector3.zero, ref reference, 0.5f);
                        if (minigame1.localScale.x < 0.01f) {
                            direction = true;
                            time = 0;

                            // Hands over to step 11, which shows minigame2 with step 7's string
                            // for 5 s and adds 1000000.
                            tutorialLevel++;
                            minigame1.gameObject.SetActive(false);
                        }
                    }
                    break;
                case 11:
                    if (direction) {
                        minigame2.gameObject.SetActive(true);
                        minigame2.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.tutorialString[11];
                        minigame2.localScale = Vector3.SmoothDamp(minigame2.localScale, Vector3.one, ref reference, 0.5f);
                        time += Time.deltaTime;
                        if (time > 5) {
                            direction = false;
                        }
                    } else {
                        minigame2.localScale = Vector3.SmoothDamp(minigame2.localScale, Vector3.zero, ref reference, 0.5f);
                        if (minigame2.localScale.x < 0.01f) {
                            direction = true;
                            time = 0;
                            initiate = false;
                            MainControl.tutorialProgression += 1000000;
                            minigame2.gameObject.SetActive(false);
                        }
                    }
                    break;



                case 12:
                    // sadP rises at 30 units/s until its local y reaches -30.2, then sadNotice
                    // grows. Like steps 4 and 5, this step has no timer and waits for direction to
                    // be cleared.
                    if (direction) {

                        sadP.gameObject.SetActive(true);
                        if (sadP.localPosition.y < -30.2f) {
                            sadP.Translate(Vector3.up * Time.deltaTime * 30f);
                        } else {
                            sadNotice.gameObject.SetActive(true);
                            sadNotice.localScale = Vector3.SmoothDamp(sadNotice.localScale, Vector3.one, ref reference, 0.5f);
                        }


                    } else {
                        sadNotice.localScale = Vector3.SmoothDamp(sadNotice.localScale, Vector3.zero, ref reference, 0.5f);
                        // sadP sinks at the same speed while the notice shrinks.
                        sadP.Translate(Vector3.down * Time.deltaTime * 30f);
                        // Once it drops back below -82 both objects are destroyed and
                        // tutorialLevel returns to 0; initiate stays set, so the opening chain
                        // starts, unless it has already run and destroyed controlTutorial.
                        if (sadP.localPosition.y < -82f) {
                            Destroy(sadNotice.gameObject);
                            Destroy(sadP.gameObject);
                            tutorialLevel = 0;
                            direction = true;
                            initiate = controlTutorial != null;
                        }
                    }
                    break;




                default:
                    break;
            }
        }



        // Finishes a step 5 popup after initiate was cleared or tutorialLevel moved on. The guard
        // skips this while the switch is already driving step 5, so the popup is not eased twice
        // in one frame. On closing it adds 100, as case 5 does.
        if (wheelon) {
            if (!(initiate && tutorialLevel == 5)) {
                if (direction) {
                    wheel.gameObject.SetActive(true);
                    wheel.localScale = Vector3.SmoothDamp(wheel.localScale, Vector3.one, ref reference, 0.5f);
                } else {
                    wheel.localScale = Vector3.SmoothDamp(wheel.localScale, Vector3.zero, ref reference, 0.5f);

                    if (wheel.localScale.x < 0.01f) {
                        direction = true;
                        // Clearing initiate here also halts whatever step the switch is running at
                        // that moment.
                        initiate = false;


                        Destroy(wheel.gameObject);
                        MainControl.tutorialProgression += 100;
                        wheelon = false;
                    }
                }
            }
        }

        // The same hand-over for the step 4 popup, adding 10 on closing.
        if (abilityon) {
            if (!(initiate && tutorialLevel == 4)) {
                if (direction) {
                    ability.gameObject.SetActive(true);
                    ability.localScale = Vector3.SmoothDamp(ability.localScale, Vector3.one, ref reference, 0.5f);
                } else {
                    ability.localScale = Vector3.SmoothDamp(ability.localScale, Vector3.zero, ref reference, 0.5f);

                    if (ability.localScale.x < 0.01f) {
                        direction = true;
                        initiate = false;

                        Destroy(ability.gameObject);
                        MainControl.tutorialProgression += 10;
                        abilityon = false;
                    }
                }
            }
        }




        // Runs if tutorialLevel passes 3 before the opening chain has finished. Unity's == reports
        // destroyed objects as null, so this picks the first group still alive. Because firstOn is
        // cleared after one pass, only that group is destroyed.
        if (firstOn && tutorialLevel > 3) {
            if (controlTutorial != null) {
                Destroy(controlTutorial.gameObject);
            } else if (target != null) {
                Destroy(target.gameObject);
                Destroy(power.gameObject);
            } else if (level1 != null) {
                Destroy(level1.gameObject);
                Destroy(level3.gameObject);
                Destroy(level2.gameObject);

            } else if (slot1 != null) {
                Destroy(slot1.gameObject);
                Destroy(slot2.gameObject);
            }
            firstOn = false;
        }
    }

    /// <summary>
    /// Ends the current show phase, which is how the timerless popups of steps 4, 5 and 12 close.
    /// </summary>
    public void okStart() {
        direction = false;
    }


}
