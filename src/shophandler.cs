/*
 * Runs a four-slot shop whose offers refill and expire. Slots 0 to 2 hold investment indices
 * bought with in-game money. Slot 3 holds a coin amount, or -10 for ad removal, bought with real
 * money through Purchaser. A value of -1 marks an empty slot. Each Update, minusTime counts down
 * each slot's 300-second life and empties expired slots. setShop then refills empty slots and
 * redraws them. The offer and timestamp arrays are static, so offers survive the panel being
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class shophandler : MonoBehaviour
{
    public Transform[] allbar;
    public investmentHander invest;
    public GameObject notice;
    public playFab datamanger;
    public Purchaser purchaser;

    /// <summary>
    /// shopTime holds OLE Automation day values and shopitems the slot contents. Neither is
    /// allocated in this class, so both need at least four entries before OnEnable runs.
    /// </summary>
    public static double[] shopTime;
    public static int[] shopitems;
    double time;
    float timepassed;

    public static float discount = 1f;


    private void OnEnable()
    {
        // time is fixed at enable; later elapsed time accumulates in timepassed from frame time.
        time = DateTime.Now.ToOADate();

        timepassed = 0;
        setShop();

        // setShop only redraws slots it refills, so all four are drawn here to show offers kept
        // from earlier sessions.
        for(int i = 0; i < 4; i++)
        {
            setMenu(i);
        }
    }


    private void setShop()
    {

        for(int i = 0; i < 4; i++)
        {
            if (shopitems[i] == -1)
            {
                if (i < 3)
                {
                    int rNG;

                    if(homeMenuHandler.level >= 6)
                    {
                        rNG = 15;
                    }
                    else if(homeMenuHandler.level >= 3)
                    {
                        rNG = 9;
                    }
                    else
                    {
                        rNG = 4;
                    }

                    // Range excludes rNG, so the pool widens with level: indices 0–3, then 0–8
                    // from level 3, then 0–14 from level 6.
                    shopitems[i] = UnityEngine.Random.Range(0, rNG);  
                }
                else
                {
                    // While ads are on, half of refills offer ad removal (-10). Once ads are off,
                    // slot 3 always offers coins equal to half the next level's requirement, with
                    // the level clamped to 1..10.
                    if (UnityEngine.Random.value > 0.5f || Adshandler.adsOn == false)
                    {
                        shopitems[i] = adjustments.levelRequirement[Mathf.Clamp(homeMenuHandler.level + 1, 1, 10)] / 2;
                    }
                    else
                    {
                        shopitems[i] = -10;
                    }
                    
                }

                // Adding timepassed in .000012-day steps stamps the slot's start at this moment;
                // minusTime measures its age from this stamp.
                shopTime[i] = time + timepassed * .000012f;


                setMenu(i);
            }
        }

    }

    private void setMenu(int i)
    {
        if(i < 3)
        {
            allbar[i].GetChild(2).GetComponent<Image>().sprite = invest.investmentSpirites[shopitems[i]];

            int price = Mathf.RoundToInt(adjustments.investmentPrice[shopitems[i]] * discount);

            string a = string.Empty;

            // Integer division truncates the abbreviation: 1,500,000 shows "1M", 2,500 shows "2K",
            // and 999 stays "999".
            if (price > 999999)
            {
                a = string.Empty + price / 1000000 + "M";
            }else if (price > 999)
            {
                a = string.Empty + price / 1000 + "K";
            }
            else
            {
                a = string.Empty + price;
            }

            allbar[i].GetChild(0).GetChild(0).GetComponent<Text>().text = a;

            allbar[i].GetChild(3).GetComponent<Text>().text = adjustments.languageMessages.investmentname[shopitems[i]];
        }
        else
        {
            if(shopitems[i] == -10)
            {

                allbar[i].GetChild(2).gameObject.SetActive(false);
                allbar[i].GetChild(3).gameObject.SetActive(true);
            }
            else
            {
                allbar[i].GetChild(2).gameObject.SetActive(true);
                allbar[i].GetChild(3).gameObject.SetActive(false);
            }
            
            allbar[i].GetChild(0).GetChild(0).GetComponent<Text>().text = adjustments.realmoney[0];

            if (shopitems[i] != -10)
            {
                allbar[i].GetChild(4).GetComponent<Text>().text = "x" + shopitems[i];
            }
            else
            {
                allbar[i].GetChild(4).GetComponent<Text>().text = " ";
            }
        }
    }

    public void buy(int i)
    {
        if(i < 3)
        {
            int price = Mathf.RoundToInt(adjustments.investmentPrice[shopitems[i]] * discount);

            // On success the slot becomes -1 so the next Update refills it. The notice shows
            // message 4 on purchase and message 3 when money is short.
            if ((homeMenuHandler.money - price) >= 0)
            {
                homeMenuHandler.money -= price;
                investmentHander.investments[shopitems[i]] += 1;
                investmentHander.investmentTime[shopitems[i]] = friendScroll.currentTime + playFab.timePassed * .000012f;

                shopitems[i] = -1;


                notice.SetActive(true);
                notice.transform.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.noticeString[4];
            }
            else
            {
                notice.SetActive(true);
                notice.transform.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.noticeString[3];
            }
        }
        else
        {

            int index = -1;

            // Recovers the level index as the first level whose halved requirement equals the
            // offered coins. When none matches, index 11 makes Purchaser buy "noads".
            for (int a = 1; a < 11; a++)
            {
                if (shopitems[i] == adjustments.levelRequirement[a] / 2)
                {
                    index = a;
                    break;
                }
            }

            if (index != -1)
            {
                purchaser.buyWithRealMoney(index);
            }
            else
            {
                purchaser.buyWithRealMoney(11);
            }

            
        }

        
    }

    void minusTime()
    {
        timepassed += Time.deltaTime;
        for(int i = 0; i < 4; i++)
        {
            float time2 = (float)(time - shopTime[i]);

            // The day difference divided by .000012 is on the same seconds scale as timepassed.
            // For a slot stamped this session at timepassed 20, that term is about -20. At
            // timepassed 50, amountLeft is 300 + 20 - 50 = 270, shown as 04:30.
            int amountLeft = 300 - Mathf.RoundToInt(time2/.000012f) - (int)timepassed;

            if (amountLeft > 0)
            {
                int minute = amountLeft / 60;
                int second = amountLeft % 60;
                string minuteText = string.Empty;
                string secondText = string.Empty;

                if (minute < 10)
                {
                    minuteText = "0" + minute;
                }
                else
                {
                    minuteText = string.Empty + minute;
                }

                if (second < 10)
                {
                    secondText = "0" + second;
                }
                else
                {
                    secondText = string.Empty + second;
                }

                
              
                allbar[i].GetChild(1).GetComponent<Text>().text = string.Empty + minuteText + ":" + secondText;

            }
            else
            {
                // An expired slot is emptied here, and setShop refills it in the same Update
                // because it runs right after minusTime.
                shopitems[i] = -1;
            }
        }
        
    }

    private void Update()
    {
        minusTime();
        setShop();
    }
}
