/*
 * Runs an investment menu where five bar Transforms scroll as a ring over 15 investments, indices
 * 0 to 14. currentHolding maps each bar to the investment it shows; moveQueue shifts all bars and
 * records the direction, and Update shrinks bars leaving one end, moves them to the other end with
 * the next or previous investment, and refreshes every countdown through setInventory. setInfo
 * fills the detail screen for one bar and, when that bar shows the ready text, pays out and
 * restarts its timer. Payouts arriving while the notice shows wait in rewardQueue until Update
 * displays them one by one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class investmentHander : MonoBehaviour
{
    /// <summary>
    /// Investment index shown by each bar; being static it keeps its values between enables, and it
    /// starts with the first five investments top to bottom.
    /// </summary>
    public static int[] currentHolding = new int[] { 0, 1, 2, 3, 4 };
    public Transform[] allbar = new Transform[5];
    /// <summary>
    /// Owned count per investment and the time value each was last collected, written by setInfo
    /// and read by the countdowns.
    /// </summary>
    public static int[] investments;
    public static double[] investmentTime;
    /// <summary>
    /// True after an upward move; chooses which end of the ring Update recycles bars from.
    /// </summary>
    private bool direction = true;
    Vector3 scales = new Vector3();
    public Sprite[] investmentSpirites;
    public Image screenImage;
    public Text screenText;
    public Text nametext;
    public Text quantitytext;
    public playFab datamanger;
    /// <summary>
    /// Payouts earned while the notice was already showing.
    /// </summary>
    Queue<int> rewardQueue = new Queue<int>();

    public GameObject notice;
    void OnEnable()
    {
        // started is false during this setInfo(0), so opening the menu shows bar 0's details
        // without collecting its payout.
        started = false;
        setInfo(0);
        setInventory();
        started = true;
    }
    void setInventory()
    {
        // Each friend cuts cool-downs by 5%: 4 friends give 1 - 20/100 = 0.8, so a 600 s cool-down
        // counts from 480.
        float upgrade1 = 1 - (friendScroll.numberOfFriend * 5) / 100f;
        for (int i = 0; i < 5; i++)
        {
            int number = currentHolding[i];
            if (investments[number] > 0)
            {
                allbar[i].GetChild(1).GetChild(0).GetComponent<Image>().sprite = investmentSpirites[number];
                // A currentTime of 0 shows message 1 instead of a countdown; otherwise owned
                // investments show mm:ss, or message 0 once time is not positive, and unowned ones
                // show message 2.
                if (friendScroll.currentTime != 0)
                {
                    float gap = (float)(friendScroll.currentTime - investmentTime[number]);
                    // Remaining seconds are the reduced cool-down, minus the elapsed gap divided
                    // by 0.0000120f, minus timePassed, each turned into whole seconds.
                    int time = Mathf.RoundToInt(adjustments.coolDown[number] * upgrade1) - Mathf.RoundToInt(gap / 0.0000120f) - (int)playFab.timePassed;
                    if (time > 0)
                    {
                        // Example: 125 s gives 125 / 60 = 2 and 125 % 60 = 5, shown as 02:05;
                        // minutes past 99 show three digits.
                        int min = time / 60;
                        int second = time % 60;
                        string minstrg = string.Empty;
                        string secstrg = string.Empty;
                        if (min < 10)
                        {
                            minstrg = "0" + min;
                        }
                        else
                        {
                            minstrg = string.Empty + min;
                        }
                        if (second < 10)
                        {
                            secstrg = "0" + second;
                        }
                        else
                        {
                            secstrg = string.Empty + second;
                        }
                        allbar[i].GetChild(0).GetComponent<Text>().text = string.Empty + minstrg + ":" + secstrg;
                    }
                    else
                    {
                        allbar[i].GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.investmentMenuString[0];
                    }
                }
                else
                {
                    allbar[i].GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.investmentMenuString[1];
                }
            }
            else
            {
                allbar[i].GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.investmentMenuString[2];
            }
        }

    }
    void Update()
    {
        // Takes one queued payout only when the notice is hidden, so each amount is shown and
        // added to money on its own.
        if (rewardQueue.Count != 0 && !notice.activeSelf)
        {
            int pennyEarned = rewardQueue.Dequeue();
            notice.SetActive(true);
            notice.transform.GetChild(0).GetComponent<Text>().text = "+$" + pennyEarned;
            homeMenuHandler.money += pennyEarned;
        }
        // Refreshes all five bar texts every frame so the countdowns tick.
        setInventory();
        float upgrade1 = 1 - (friendScroll.numberOfFriend * 5) / 100f;
        // Scrolling up: bars above y 21 shrink with scale 1 - (y - 21), so y 21.5 gives 0.5. Once
        // the scale is 0.01 or less, the bar moves 9.75 below the bar before it in the ring, (i +
        // 4) % 5, and takes the next investment.
        if (direction == true)
        {
            for (int i = 0; i < 5; i++)
            {
                float trans = allbar[i].localPosition.y;
                if (trans > 21)
                {

                    float number = 1 - (trans - 21f);
                    if (number > 0.01f)
                    {
                        scales.Set(number, number, number);
                        allbar[i].localScale = scales;
                    }
                    else
                    {
                        allbar[i].localScale = Vector3.zero;
                        int bottomindex = (i + 4) % 5;
                        allbar[i].localPosition = allbar[bottomindex].localPosition + (Vector3.down * 9.75f);
                        int numberInIndex = currentHolding[bottomindex] + 1;
                        // Past investment 14 the bar is still moved, but it keeps its old image,
                        // text and slot index.
                        if (numberInIndex < 15)
                        {
                            if (investments[numberInIndex] > 0)
                            {
                                allbar[i].GetChild(1).GetChild(0).GetComponent<Image>().sprite = investmentSpirites[numberInIndex];
                                if (friendScroll.currentTime != 0)
                                {
                                    // Same countdown as setInventory; a time that is not positive
                                    // shows message 0 through the conditional.
                                    float gap = (float)(friendScroll.currentTime - investmentTime[numberInIndex]);
                                    int time = Mathf.RoundToInt(adjustments.coolDown[numberInIndex] * upgrade1) - Mathf.RoundToInt(gap / 0.0000120f) - (int)playFab.timePassed;
                                    int min = time / 60;
                                    int second = time % 60;
                                    string minstrg = string.Empty;
                                    string secstrg = string.Empty;
                                    if (min < 10)
                                    {
                                        minstrg = "0" + min;
                                    }
                                    else
                                    {
                                        minstrg = string.Empty + min;
                                    }
                                    if (second < 10)
                                    {
                                        secstrg = "0" + second;
                                    }
                                    else
                                    {
                                        secstrg = string.Empty + second;
                                    }
                                    allbar[i].GetChild(0).GetComponent<Text>().text = time > 0 ? string.Empty + minstrg + ":" + secstrg : adjustments.languageMessages.investmentMenuString[0];
                                }
                                else
                                {
                                    allbar[i].GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.investmentMenuString[1];
                                }
                            }
                            else
                            {
                                // Sprite 15 is used for investments that are not owned.
                                allbar[i].GetChild(1).GetChild(0).GetComponent<Image>().sprite = investmentSpirites[15];
                                allbar[i].GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.investmentMenuString[2];
                            }
                            currentHolding[i] = numberInIndex;

                        }

                    }
                }
                else if (trans > -20.5f)
                {
                    // Bars between y -20.5 and 21 grow with scale y + 20.5 and are full size from
                    // y -19.51 up; y -20 gives 0.5.
                    float number = (trans + 20.5f);
                    if (number < 0.99f)
                    {
                        scales.Set(number, number, number);
                        allbar[i].localScale = scales;
                    }
                    else
                    {
                        allbar[i].localScale = Vector3.one;
                    }

                }


            }

        }
        else
        {
            // Scrolling down mirrors this: bars below y -19.5 shrink with scale y + 20.5 and, at
            // 0.01 or less, move 9.75 above the next bar, (i + 1) % 5, with the previous
            // investment, stopping at index 0.
            for (int i = 0; i < 5; i++)
            {
                float trans = allbar[i].localPosition.y;
                if (trans < -19.5f)
                {

                    float number = 1 - (-19.5f - trans);
                    if (number > 0.01f)
                    {
                        scales.Set(number, number, number);
                        allbar[i].localScale = scales;
                    }
                    else
                    {
                        allbar[i].localScale = Vector3.zero;
                        int topindex = (i + 1) % 5;
                        allbar[i].localPosition = allbar[topindex].localPosition + (Vector3.up * 9.75f);
                        int numberInIndex = currentHolding[topindex] - 1;

                        if (numberInIndex >= 0)
                        {
                            if (investments[numberInIndex] > 0)
                            {
                                allbar[i].GetChild(1).GetChild(0).GetComponent<Image>().sprite = investmentSpirites[numberInIndex];
                                if (friendScroll.currentTime != 0)
                                {
                                    float gap = (float)(friendScroll.currentTime - investmentTime[numberInIndex]);
                                    int time = Mathf.RoundToInt(adjustments.coolDown[numberInIndex] * upgrade1) - Mathf.RoundToInt(gap / 0.0000120f) - (int)playFab.timePassed;
                                    int min = time / 60;
                                    int second = time % 60;
                                    string minstrg = string.Empty;
                                    string secstrg = string.Empty;
                                    if (min < 10)
                                    {
                                        minstrg = "0" + min;
                                    }
                                    else
                                    {
                                        minstrg = string.Empty + min;
                                    }
                                    if (second < 10)
                                    {
                                        secstrg = "0" + second;
                                    }
                                    else
                                    {
                                        secstrg = string.Empty + second;
                                    }
                                    allbar[i].GetChild(0).GetComponent<Text>().text = time > 0 ? string.Empty + minstrg + ":" + secstrg : adjustments.languageMessages.investmentMenuString[0];
                                }
                                else
                                {
                                    allbar[i].GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.investmentMenuString[1];
                                }
                            }
                            else
                            {
                                allbar[i].GetChild(1).GetChild(0).GetComponent<Image>().sprite = investmentSpirites[15];
                                allbar[i].GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.investmentMenuString[2];
                            }
                            currentHolding[i] = numberInIndex;

                        }

                    }
                }
                else if (trans < 22f)
                {
                    // Near the top, bars grow as 22 - y and are full size below y 21.01; y 21.5
                    // gives 0.5.
                    float number = 22f - trans;
                    if (number < 0.99f)
                    {
                        scales.Set(number, number, number);
                        allbar[i].localScale = scales;
                    }
                    else
                    {
                        allbar[i].localScale = Vector3.one;
                    }

                }


            }


        }

    }
    /// <summary>
    /// Gate set by OnEnable; false only while its own setInfo(0) runs.
    /// </summary>
    bool started;
    /// <summary>
    /// Detail view for bar slot index. improvement is a percent boost built from the owned counts
    /// of other investments; for investment 1 with investments[2] = 3 and investments[3] = 1 it is
    /// 60 + 100 = 160.
    /// </summary>
    public void setInfo(int index)
    {
        int number = currentHolding[index];

        if (investments[number] > 0)
        {
            screenImage.sprite = investmentSpirites[number];
            float improvement = 0;
            switch (number)
            {
                case 0:
                    improvement = investments[6] * 100;
                    break;
                case 1:
                    improvement = investments[2] * 20 + investments[3] * 100;
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    improvement = investments[4] * 20 + investments[7] * 20;
                    break;
                case 5:
                    improvement = investments[7] * 20;
                    break;
                case 6:
                    improvement = investments[8] * 50;
                    break;
                case 7:
                    improvement = investments[7] * 20;
                    break;
                case 8:
                    improvement = investments[12] * 30;
                    break;
                case 9:
                    improvement = investments[11] * 50 + investments[13] * 50;
                    break;
                case 10:
                    improvement = investments[11] * 50 + investments[13] * 50;
                    break;
                case 11:
                    break;
                case 12:
                    improvement = investments[12] * 30 + investments[14] * 100;
                    break;
                case 13:
                    improvement = investments[13] * 50;
                    break;
                case 14:
                    break;
                default:
                    break;
            }
            string boostMsg = string.Empty;
            // Boosts are capped at 1000% with a MAX label; a zero boost shows no label.
            if (improvement >= 1000)
            {
                improvement = 1000;
                boostMsg = "(+1000% MAX)";
            }
            else if (improvement != 0)
            {
                boostMsg = "(+" + improvement + "%)";
            }
            // Returns are scaled by 1 + improvement / 100, so a return of 50 at 160% shows
            // round(50 × 2.6) = 130; the cool-down line uses the same 5% per friend discount as
            // the countdowns.
            float discount = friendScroll.numberOfFriend * 5f;
            string discountMessage = "(-" + discount + "%)";
            screenText.text = adjustments.languageMessages.investmentMenuString[3] + ": " + Mathf.RoundToInt(adjustments.investmentReturn[number] * (1 + improvement / 100)) + boostMsg + "\n" + adjustments.languageMessages.investmentMenuString[4] + ": " + adjustments.languageMessages.perk[number] + "\n" + adjustments.languageMessages.investmentMenuString[5] + ": " + Mathf.RoundToInt(adjustments.coolDown[number] / 60 * (1 - discount / 100)) + adjustments.languageMessages.investmentMenuString[6] + discountMessage;

            nametext.text = adjustments.languageMessages.investmentname[number];
            quantitytext.text = adjustments.languageMessages.investmentMenuString[7] + ":" + investments[number];
            // Collects only when this bar currently shows the ready message and the menu has
            // finished enabling.
            if (allbar[index].GetChild(0).GetComponent<Text>().text == adjustments.languageMessages.investmentMenuString[0] && started)
            {
                // Restarts the countdown: with currentTime and timePassed unchanged, the gap in
                // setInventory becomes -timePassed × 0.000012, which divided back gives about
                // -timePassed and cancels the timePassed term, so the full reduced cool-down shows
                // again.
                investmentTime[number] = friendScroll.currentTime + playFab.timePassed * 0.0000120000004245f;
                // Pays return × owned count, boosted like the displayed return; if the notice is
                // busy, the amount waits in rewardQueue.
                int payout = adjustments.investmentReturn[number] * investments[number];
                if (!notice.activeSelf)
                {
                    notice.SetActive(true);
                    notice.transform.GetChild(0).GetComponent<Text>().text = "+$" + Mathf.RoundToInt(payout * (1 + improvement / 100));
                    homeMenuHandler.money += Mathf.RoundToInt(payout * (1 + improvement / 100));
                }
                else
                {
                    rewardQueue.Enqueue(Mathf.RoundToInt(payout * (1 + improvement / 100)));
                }
            }
        }



    }

    /// <summary>
    /// Last input seen by moveQueue; starts at 0.
    /// </summary>
    float now;
    /// <summary>
    /// Moves every bar along its local y by 100 times the change in input since the last call and
    /// records the direction; input 0.25 after 0.2 moves the bars up 5 units. An equal input moves
    /// nothing but sets direction to false.
    /// </summary>
    public void moveQueue(float input)
    {
        if (input > now)
        {
            for (int i = 0; i < 5; i++)
            {
                allbar[i].Translate(Vector3.up * (input - now) * 100);
            }
            direction = true;
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                allbar[i].Translate(Vector3.down * (now - input) * 100);
            }
            direction = false;
        }
        now = input;
    }
}
