/*
 * Animates the first sign-in panel shown on entry and sends account requests. Once the panel has
 * grown to full scale, CheckEntryMode eases the buttons and fields each frame toward the layout of
 * the chosen entry mode. The typed name, email and password are kept in static fields and go to
 * playfabManager when the player confirms. Mode 2 skips sign-in and saves a guest profile instead.
 * backgame starts the shrink; when the panel is nearly gone, Update runs InvokeTutorial and
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class firstEntryHandler : MonoBehaviour
{

    /// <summary>
    /// SmoothDamp velocity for the panel scale. refernence2, reference3, referenece4 and reference5
    /// hold the velocities of olduser, nameEntry, recoverPasswordEntry and newUser, one per
    /// transform so their eases stay independent.
    /// </summary>
    Vector3 reference = Vector3.zero;
    Vector3 buttonOriginal = new Vector3(0.7f, 0.7f, 0.7f);
    Vector3 entryOriginal = new Vector3(0.196f, 0.196f, 0.196f);
    Vector3 passwordScale = new Vector3(0.79f, 0.79f, 0.79f);
    Vector3 refernence2 = Vector3.zero;
    Vector3 reference3 = Vector3.zero;
    Vector3 referenece4 = Vector3.zero;
    Vector3 reference5 = Vector3.zero;
    public Transform newUser, olduser, nameEntry, recoverPasswordEntry, signUp;

    bool inpos;
    bool back;

    //0=new user
    //1=old user
    public int entrymode;
    public playFab playfabManager;
    public static string Username, email, password;
    public static bool pending = false;



    void OnEnable()
    {
        inpos = false;
        back = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!inpos)
        {
            transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.one, ref reference, 0.3f);

            // Treated as arrived when x passes 0.99, because SmoothDamp only approaches its
            // target.
            if (transform.localScale.x + 0.01 > 1)
            {
                inpos = true;
            }


        }
        else if (back)
        {
            transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.zero, ref reference, 0.3f);

            if (transform.localScale.x - 0.01 < 0)
            {
                back = false;
                InvokeTutorial();
                // The panel is destroyed rather than deactivated, so it cannot be re-enabled
                // afterwards.
                Destroy(gameObject);

            }


        }

        if (inpos && !back)
        {


            CheckEntryMode();



        }


    }

    void CheckEntryMode()
    {
        if (!pending)
        {
            // Mode 0 shows the name field and enlarges newUser; mode 1 hides the name field, shows
            // recovery and enlarges olduser.
            if (entrymode == 0)
            {

                newUser.localScale = Vector3.SmoothDamp(newUser.localScale, Vector3.one, ref reference5, 0.3f);
                olduser.localScale = Vector3.SmoothDamp(olduser.localScale, buttonOriginal, ref refernence2, 0.3f);
                nameEntry.localScale = Vector3.SmoothDamp(nameEntry.localScale, entryOriginal, ref reference3, 0.3f);
                recoverPasswordEntry.localScale = Vector3.SmoothDamp(recoverPasswordEntry.localScale, Vector3.zero, ref referenece4, 0.3f);
                signUp.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.SigninString[7];
            }
            else if (entrymode == 1)
            {

                newUser.localScale = Vector3.SmoothDamp(newUser.localScale, buttonOriginal, ref reference5, 0.3f);
                olduser.localScale = Vector3.SmoothDamp(olduser.localScale, Vector3.one, ref refernence2, 0.3f);
                nameEntry.localScale = Vector3.SmoothDamp(nameEntry.localScale, Vector3.zero, ref reference3, 0.3f);
                recoverPasswordEntry.localScale = Vector3.SmoothDamp(recoverPasswordEntry.localScale, passwordScale, ref referenece4, 0.3f);
                signUp.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.SigninString[8];
            }

        }
    }

    public void setEntryMode(int mode)
    {
        entrymode = mode;

        // Guest path: starts the shrink, stores placeholder credentials, saves, queues a localized
        // message, and marks the profile as loaded but not logged in.
        if (mode == 2)
        {
            backgame();
            playFab.UserName = "GUEST";
            playfabManager.exisitingEmail = "NONE";
            playfabManager.existingPassword = "NONE";
            playfabManager.SaveGame();
            messageHander.messages.Add(adjustments.languageMessages.Message[1]);
            playFab.loaded = true;
            playFab.loggedIn = false;

        }
    }

    public void setName(string input)
    {
        Username = input;
    }

    public void setEmail(string input)
    {
        email = input;
    }
    public void setPassword(string input)
    {
        password = input;
    }

    public void registerAccountorLogin()
    {
        // Unlike the in-game panel, this marks firstTime true, and it does so even when a request
        // is already pending.
        playFab.firstTime = true;
        if (!pending)
        {
            if (entrymode == 0)
            {

                playfabManager.RegisterAccount(Username, email, password);
            }
            else if (entrymode == 1)
            {

                playfabManager.LoginAccount(email, password);
            }
            // pending is never cleared in this class, which stops CheckEntryMode from replacing
            // the waiting label set next.
            pending = true;
            signUp.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.accountMenuString[6];



        }

    }

   public void backgame()
    {
        back = true;
        // Clears MainControl.close as soon as the shrink starts.
        MainControl.close = false;

    }

    void InvokeTutorial()
    {
        // The tutorial is started, at level 12, only for a player whose tutorialProgression is 0.
        if (MainControl.tutorialProgression == 0)
        {
            TutorialHandler.initiate = true;
            TutorialHandler.tutorialLevel = 12;
        }
    }

   
}
