/*
 * Refreshes text every frame from static counters: its own Text shows the ball count for the
 * current ballmode, and the TextMesh that matches gameMode 0, 1 or 3 shows that mode's chances or
 * ball count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ballCounter : MonoBehaviour
{
    /// <summary>
    /// Holds one count per ballmode, indexes 0 to 2; it is static so Adshandler can add rewards to
    /// it directly.
    /// </summary>
    public static long[] ballcount = new long[3];
    public TextMesh slotC;
    public TextMesh ufoCounter;
    public TextMesh bonusCounter;
    private Text text; 


    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        text.text = string.Empty+ballcount[MainControl.ballmode];
       if(MainControl.gameMode==0)
       {
           slotC.text = string.Empty+slotMechanism.slotchance;
       }
        else if(MainControl.gameMode==1)
        {
            ufoCounter.text = string.Empty+UFOmechanism.gamechance;
        }
        else if(MainControl.gameMode==3)
        {
            bonusCounter.text = string.Empty+bonusMechanism.ballCount;
        }
    }
}
