/*
 * Plays the opening sequence and then hands control to the game. Update runs three phases in
 * order. First, for 1.7 seconds, the center wheel spins with its sound. Next, gameReady turns the
 * wheel back toward MainControl.wheelResetPos and pulses the start prompt until the player touches
 * the screen. Finally, startGame fades the title and prompt, drops the wheel, slides the two doors
 * apart and fades the black overlay. When the first door is far enough out, it enables MainControl
 * on the wheel, activates the slot and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class opening_loading : MonoBehaviour
{
    public Transform centerWheel;
    public Transform slot;
    public AudioSource wheelmoving;
    public AudioSource doorOpen;
    public AudioSource playstart;
    private float time;
    bool isLoading = true;
    bool startDirection = true;
    bool gamestartSound = true;
    bool gameset = false;
    bool gamestarted = false;
    Transform door1, door2;
    SpriteRenderer start, title, black;
    Color startcolor, titleColor, blackColor;
    void Start()
    {
        
        // Turns off physics collisions for layer pairs 0–8, 0–0, 8–8, 10–10 and 10–0; the setting
        // is global, not limited to this object.
        Physics.IgnoreLayerCollision(0, 8);
        Physics.IgnoreLayerCollision(0, 0);
        Physics.IgnoreLayerCollision(8, 8);
        Physics.IgnoreLayerCollision(10, 10);
        Physics.IgnoreLayerCollision(10, 0);
 
        // Children are read by position: two doors, start prompt, title, black overlay. The prompt
        // starts transparent, while the title and overlay start opaque.
        start= transform.GetChild(2).GetComponent<SpriteRenderer>();
        title= transform.GetChild(3).GetComponent<SpriteRenderer>();
        black= transform.GetChild(4).GetComponent<SpriteRenderer>();
        startcolor = new Color(1, 1, 1, 0);
        titleColor = new Color(1, 1, 1, 1);
        blackColor = new Color(0, 0, 0, 1);
        door1 = transform.GetChild(0);
        door2 = transform.GetChild(1);
    }



    // Update is called once per frame
    void Update()
    {
        if (isLoading)
        {
            time += Time.deltaTime;
           loading();
        }
       else
        {
            if (!gameset)
            {
                gameReady();
            }
            else
            {
                startGame();
            }
        }
    }

    void loading()
    {

        if (time > 1.7f)

        {
            isLoading = false;
        }
        // Spins at 190 degrees per second about the wheel's local up axis, restarting the sound
        // whenever it stops.
        centerWheel.Rotate(Vector3.up * Time.deltaTime * 190);
        if (!wheelmoving.isPlaying)
        {

            wheelmoving.Play();
        }
    }

    void gameReady()
    {
        // Turns toward wheelResetPos at up to 130 degrees per second while the local z angle reads
        // above 0; the touch check and prompt pulse wait until it does not.
        if (centerWheel.localRotation.eulerAngles.z > 0)
        {
            float step = 130 * Time.deltaTime;

            centerWheel.localRotation = Quaternion.RotateTowards(centerWheel.localRotation, Quaternion.Euler(MainControl.wheelResetPos), step);
        }
        else
        {

            // The first touch calls startGame, which sets gameset, so later frames go straight to
            // startGame.
            if (Input.touchCount > 0 && !gamestarted)
            {
                gamestarted = true;
                startGame();

            }

         
        
           if(startDirection)
            {
                // Alpha rises and falls at 0.5 per second, so one fade takes about two seconds and
                // a full pulse about four.
                if (start.color.a + Time.deltaTime/2 < 1)
                {
                    startcolor.a += (Time.deltaTime/2);
                    start.color = startcolor;

                }
                else
                {
                    startDirection = false;
                }
                // The start sound plays only on the first pulse.
                if (gamestartSound)
                {
                    playstart.Play();
                    gamestartSound = false;
                }
         
           }
            else
            {
                if (start.color.a-Time.deltaTime/2 > 0)
                {
                    startcolor.a -= (Time.deltaTime/2);
                    start.color = startcolor;

                }
                else
                {
                    startDirection = true;
                }
            }

     
        }

    }
    void startGame()
    {

        gameset = true;
   
        // The title fades at 1 per second and the prompt at 0.5 per second. Each clamps to 0 on
        // its last step, so alpha never goes negative.
        if (titleColor.a -Time.deltaTime > 0)
        {
            titleColor.a -= (Time.deltaTime);
            title.color = titleColor;

        }
        else
        {
            titleColor.a = 0;
            title.color = titleColor;
        }

  
        if (start.color.a - Time.deltaTime / 2 > 0)
        {
            startcolor.a -= (Time.deltaTime / 2);
            start.color = startcolor;

        }
        else
        {
            startcolor.a = 0;
            start.color = startcolor;
        }
        // The wheel moves along its local back axis at 10 units per second until its local y
        // reaches -16.4; only then do the doors open.
        if (centerWheel.localPosition.y > -16.4)
        {
            centerWheel.Translate(Vector3.back * Time.deltaTime * 10);
            if (!doorOpen.isPlaying)
            {
                doorOpen.Play();
            }
           
        }
        else
        {
            door1.Translate(Vector3.left * Time.deltaTime * 15);
            door2.Translate(Vector3.right * Time.deltaTime * 15);
            if (blackColor.a -Time.deltaTime/2 > 0)
            {
                blackColor.a -= (Time.deltaTime/2);
                black.color = blackColor;

            }
            else
            {
                blackColor.a = 0;
                black.color = blackColor;
            }
            // Hand-off point: once door1's local x passes -85, the game controller and the slot
            // take over.
            if ( door1.localPosition.x<-85)
            {
                centerWheel.GetComponent<MainControl>().enabled = true;
                slot.gameObject.SetActive(true);
                Destroy(gameObject);
            }


        }

    }
}
