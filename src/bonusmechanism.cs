/*
 * Runs a bonus board: the shooter slides down into place, then every three seconds six prize slots
 * get new random rewards while seven lamps track progress toward a jackpot. Its state is shared
 * through static fields with bonusTrigger, which lights lamps, decrements ballin and sets jptaken
 * and back, and with bonusShooter, which clears ballout. Once all seven lamps are lit, the seventh
 * prize slot becomes a jackpot worth MainControl.bonusJp times weekbonus[2], and taking it resets
 * the lamps. Setting back raises the shooter, and disabling the object while back is set resets
 * the board for the next round.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class bonusMechanism : MonoBehaviour
{
    public static bool back=false;
    public static bool jptaken = false;
    public static bool ballout = false;
    public static bool down = false;
    public static int lightUp = 0;
    public static bool[] lights = new bool[7];
    public Transform shooter;
    bool ready;
    float time;
    public static int ballCount;
    public static int ballin;
    public static int topPrice;
    void Update()
    {
        if (!ready)
        {
            // Slides the shooter down at 15 units per second until its local y reaches -42.8; only
            // then does the prize cycle start.
            if (shooter.localPosition.y > -42.8)
            {
                shooter.Translate(Vector3.down * Time.deltaTime * 15);
            }

            else
            {
                ready = true;

            }
        }
        else
        {
            changeReward();
        }
        if (back)
        {
            // The negative factor on down moves the shooter up at 10 units per second for as long
            // as back stays set.
            shooter.Translate(Vector3.down * Time.deltaTime * -10);
        }


    }


    void OnDisable()
    {

        if (back)
        {
            back = false;
            ready = false;
            ballout = false;
            down = false;
            // Returns the shooter to its start position, and clearing ready makes the next enable
            // slide it down again.
            shooter.localPosition = new Vector3(0.615f, -19.3f, -22.71f);
        }
        

    }

    void changeReward()
    {
        time += Time.deltaTime;
        if (time > 3)
        {
            time = 0;
            Transform prizelist = transform.GetChild(2).GetChild(0);
            for (int i = 0; i < 6; i++)
            {
                // Integer Random.Range excludes its upper bound, so with topPrice 5 the rolls are
                // 1 to 4, giving rewards of 10, 20, 30 or 40.
                int y = UnityEngine.Random.Range(1, topPrice) * 10;
                prizelist.GetChild(i).GetChild(1).GetComponent<TextMesh>().text = "" + y;
                prizelist.GetChild(i).GetComponent<bonusTrigger>().reward = y;
            }
        }

        if (lightUp >= 7)
        {
            Transform jp = transform.GetChild(2).GetChild(0).GetChild(6);
            // Armed only once: the zero check keeps the jackpot value from being rewritten every
            // frame.
            if (jp.GetComponent<bonusTrigger>().reward == 0)
            {
                jp.GetChild(1).GetComponent<TextMesh>().text = "JP";

                jp.GetComponent<bonusTrigger>().reward = MainControl.bonusJp * MainControl.weekbonus[2];
            }
            if (jptaken)
            {
                jptaken = false;
                lightUp = 0;
                jp.GetChild(1).GetComponent<TextMesh>().text = "X";

                jp.GetComponent<bonusTrigger>().reward = 0;
                for (int i = 0; i < 7; i++)
                {
                    // Dims each lamp to alpha 100/255 and clears its flag, the same reset that
                    // reset() performs.
                    transform.GetChild(2).GetChild(1 + i).GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 100f / 255f);
                    lights[i] = false;
                }
            }


        }
    }


   public void reset()
    {
        Transform jp = transform.GetChild(2).GetChild(0).GetChild(6);

            lightUp = 0;
            jp.GetChild(1).GetComponent<TextMesh>().text = "X";
            jp.GetComponent<bonusTrigger>().reward = 0;
            for (int i = 0; i < 7; i++)
            {
                transform.GetChild(2).GetChild(1 + i).GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 100f / 255f);
                lights[i] = false;
            }
        
    }

    public void lightupAll()
    {

        for (int i = 0; i < 7; i++)
        {
            lights[i] = true;
            transform.GetChild(2).GetChild(1 + i).GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 255f / 255f);
        }
        // Setting the count to 7 lets the next changeReward arm the jackpot slot.
        lightUp = 7;
    }

    private void OnEnable()
    {

        int count = 0;
   
       
           
            // Rolls the prizes immediately, so the board does not wait three seconds for its first
            // values.
            time = 0;
            Transform prizelist = transform.GetChild(2).GetChild(0);
            for (int i = 0; i < 6; i++)
            {
                int y = UnityEngine.Random.Range(1, topPrice) * 10;
                prizelist.GetChild(i).GetChild(1).GetComponent<TextMesh>().text = "" + y;
                prizelist.GetChild(i).GetComponent<bonusTrigger>().reward = y;
            }

        

        // Restores lit lamps from the static flags, which outlive the object, and counts them.
        for (int i=0;i<7;i++)
        {
            if (lights[i])
            {
                transform.GetChild(2).GetChild(1 + i).GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 255f / 255f);
                count++;

            }
        }

        Transform backs = transform.GetChild(3);
        for(int i=0;i<18;i++)
        {
            // Each of the 18 rotating bodies gets a random spin direction with even odds.
            if(UnityEngine.Random.value < 0.5f)
            {
                backs.GetChild(i).GetComponent<rotateBody>().direction = true;
            }
            else
            {
                backs.GetChild(i).GetComponent<rotateBody>().direction = false;
            }
        }
        // When exactly six of the seven lamps are lit, this raises MainControl.startAds with
        // adsMode 2.
        if (count == 6)
        {
            MainControl.startAds = true;
            MainControl.adsMode = 2;


        }

    }


}
