/*
 * Runs the pinball table from static fields that other scripts also read and set. On enable it
 * copies the lit targets in the static lights array onto the children of child 8. Each frame,
 * Update moves the shooter (child 0) down while a ball is out and back up once back is set. It
 * also fades in the scoreboard and zero-pads the score. Ten seconds after the balls run out it
 * shrinks the bumper away, and once gameend is set it drains the score into MainControl.addball
 * before handing off through MainControl.transit.
 */
using UnityEngine;
using UnityEngine.UI;

public class pinballMechanism : MonoBehaviour
{
    public static int ballcount = 3;
    public static int lightUp = 0;
    public static int balldie = 3;
    public static bool[] lights = new bool[28];
    public static bool ballout = true;
    public static bool ballpos = false;
    public static bool moveshooter = true;
    public static bool back = false;
    public static bool gameend = false;
    public static bool gamestart = false;
    public static float multipler = 1f;
    public static int score = 0;

    public Transform bumper;
    public Text scoreboard;

    float time;
    /// <summary>
    /// SmoothDamp velocity for the bumper shrink; it keeps its value from frame to frame.
    /// </summary>
    Vector3 reference = Vector3.one;
    Color boardColor = new Color(1,0,0.5725f,0);
    private void OnEnable()
    {
        // The one-time setup for a new game runs only when gamestart is set, and clearing the flag
        // keeps a later re-enable from resetting mid-game.
        if (gamestart == true)
        {
            moveshooter = true;
            ballout = true;
            ballpos = false;
            back = false;
            gamestart = false;
            bumper.gameObject.SetActive(true);
            bumper.localScale = new Vector3(1.13f, 1.13f, 1.13f);
            time = 0;
        }
        scoreboard.gameObject.SetActive(true);
        boardColor.a = 0;
        scoreboard.color = boardColor;
        int howmuch = 0;
        for (int i = 0; i < 28; i++)
        {
            if (lights[i] == true)
            {
                transform.GetChild(8).GetChild(i).GetComponent<lightUp>().passed = true;
                transform.GetChild(8).GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.39f, 1f, 1f, 1f);
                howmuch++;
            }
        }
        lightUp = howmuch;
        // The ad request fires only when exactly 27 targets are lit, not at 28.
        if (lightUp == 27)
        {
            MainControl.startAds = true;
            MainControl.adsMode = 3;
        }
    }
    public void lightupall()
    {
        for(int i = 0; i < 28; i++)
        {
            lights[i] = true;
            transform.GetChild(8).GetChild(i).GetComponent<lightUp>().passed = true;
            transform.GetChild(8).GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.39f, 1f, 1f, 1f);
        }
        lightUp = 28;
    }

    void Update()
    {
        // Down only while a ball is out; up only once ballout is cleared and back is set.
        if((moveshooter == true && ballout == true))
        {
            moveShooter();
        }
        else
        {
            if(moveshooter == true && ballout == false && back == true)
            {
                moveShooterBack();
            }
        }


        // Alpha rises by half a unit per second, so it takes about two seconds, and it stops just
        // short of 1.
        if(boardColor.a + Time.deltaTime/2f < 1)
        {
            boardColor.a += Time.deltaTime / 2f;
            scoreboard.color = boardColor;
        }

        // Pads to six digits, e.g. 42 takes the ">= 10" branch and shows "000042".
        if (score >= 100000)
        {
            scoreboard.text = string.Empty + score;
        }
        else if (score >= 10000)
        {
            scoreboard.text = "0"+score;
        }
        else if (score >= 1000)
        {
            scoreboard.text = "00"+score;
        }
        else if (score >= 100)
        {
            scoreboard.text = "000"+score;
        }
        else if (score >= 10)
        {
            scoreboard.text = "0000"+score;
        }
        else
        {
            scoreboard.text = "00000"+score;
        }

        if (ballcount == 0)
        {
            time += Time.deltaTime;
            // The timer only starts once no balls remain, and the bumper is hidden once its scale
            // falls below 0.1.
            if(time > 10)
            {
                bumper.localScale = Vector3.SmoothDamp(bumper.localScale, Vector3.zero,ref reference,0.3f);
                if(bumper.localScale.x < 0.1f)
                {
                    bumper.gameObject.SetActive(false);
                }
            }
        }

        if (gameend)
        {
            countReward();
        }
    }
    /// <summary>
    /// Moves one step per frame and keeps the total intact. For example, 1500 loses 100 a frame
    /// down to 1000, then 10 a frame down to 100, then 1 a frame down to 0.
    /// </summary>
    void countReward()
    {
        if (score > 1000)
        {
            score -= 100;
            MainControl.addball += 100;
        }
        else if (score > 100)
        {
            score -= 10;
            MainControl.addball += 10;
        }
        else if (score > 0)
        {
            score -= 1;
            MainControl.addball += 1;
        }
        else
        {
            back = true;
            gameend = false;
            scoreboard.gameObject.SetActive(false);
            MainControl.transit = true;
            MainControl.transitMode = 0;
        }
    }

    /// <summary>
    /// The shooter moves at 5 units per second until its local y reaches -14.3, and ballpos then
    /// marks it as in position.
    /// </summary>
    void moveShooter()
    {
        Transform trash = gameObject.transform.GetChild(0);
        if (trash.localPosition.y > -14.3f)
        {
            trash.Translate(Vector3.down * Time.deltaTime * 5);
        }
        else
        {
            ballpos = true;
        }
    }
    void moveShooterBack()
    {
        Transform trash = gameObject.transform.GetChild(0);
        if(trash.localPosition.y < 0.9f)
        {
            trash.Translate(Vector3.up * Time.deltaTime * 5);
        }
        else
        {
            // Clearing moveshooter stops Update from driving the shooter again.
            ballpos = false;
            moveshooter = false;
            back = false;
        }
    }

    /// <summary>
    /// Unlike OnEnable, this also blanks the jackpot sprite on child 28 and skips targets whose sr
    /// is null.
    /// </summary>
    public void reset()
    {
        lightUp = 0;
        for (int i = 0; i < 28; i++)
        {
            lights[i] = false;
            transform.GetChild(8).GetChild(i).GetComponent<lightUp>().passed = false;
            if (transform.GetChild(8).GetChild(i).GetComponent<lightUp>().sr != null)
            {
                transform.GetChild(8).GetChild(i).GetComponent<lightUp>().sr.color = new Color(0, 0, 0, 0);
            }

        }
        if (transform.GetChild(8).GetChild(28).GetComponent<pinballJP>().sr != null)
        {
            transform.GetChild(8).GetChild(28).GetComponent<pinballJP>().sr.color = new Color(0, 0, 0, 0);
        }
    }

    private void OnDisable()
    {
        if (scoreboard != null)
        {
            scoreboard.gameObject.SetActive(false);
        }
    }
}
