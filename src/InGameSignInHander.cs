/*
 * Animates an in-game sign-in panel and sends account requests. Update grows the panel to full
 * scale while shrinking the Friends transform away. Once the panel is grown, CheckEntryMode eases
 * the new-user and old-user buttons and the name and password-recovery fields each frame toward
 * the layout of the chosen entry mode. UI callbacks store the typed name, email and password in
 * static fields, and registerAccountorLogin passes them to playfabManager. backgame starts the
 * reverse animation; when the panel has shrunk, Update switches the home menu and deactivates the
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class InGameSignInHander : MonoBehaviour
{

    /// <summary>
    /// SmoothDamp velocity for the panel's own scale, shared by the grow and shrink phases. Each
    /// animated transform needs its own velocity field, so refernence2, reference3, referenece4,
    /// refence5 and reference6 pair with olduser, nameEntry, recoverPasswordEntry, Friends and
    /// newUser.
    /// </summary>
    Vector3 reference = Vector3.zero;
    Vector3 buttonOriginal = new Vector3(0.7f, 0.7f, 0.7f);
    Vector3 entryOriginal = new Vector3(0.196f, 0.196f, 0.196f);
    Vector3 passwordScale = new Vector3(0.79f, 0.79f, 0.79f);
    Vector3 refernence2 = Vector3.zero;
    Vector3 reference3 = Vector3.zero;
    Vector3 referenece4 = Vector3.zero;
    Vector3 refence5 = Vector3.zero;
    Vector3 reference6 = Vector3.zero;
    public Transform newUser, olduser, nameEntry, recoverPasswordEntry, signUp,Friends;

    /// <summary>
    /// inpos is set once the grow finishes, and back is set by backgame and cleared when the shrink
    /// finishes. OnEnable clears both, so each activation grows the panel again from whatever scale
    /// it was left at.
    /// </summary>
    bool inpos;
    bool back;

    //0=new user
    //1=old user
    public int entrymode;
    public playFab playfabManager;
    public static string Username, email, password;
    /// <summary>
    /// Static, so it persists across activations. Once registerAccountorLogin sets it, this class
    /// never clears it; while it holds, CheckEntryMode stops easing the layout and further presses
    /// send nothing.
    /// </summary>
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
            Friends.localScale = Vector3.SmoothDamp(Friends.localScale, Vector3.zero, ref refence5, 0.3f);
            // Treated as arrived when x passes 0.99, because SmoothDamp only approaches its target
            // and would never reach exactly 1.
            if (transform.localScale.x + 0.01 > 1)
            {
                inpos = true;
            }


        }
        else if (back)
        {
            transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.zero, ref reference, 0.3f);
            Friends.localScale = Vector3.SmoothDamp(Friends.localScale, Vector3.one, ref refence5, 0.3f);
            if (transform.localScale.x - 0.01 < 0)
            {
                back = false;
                // Tells the homeMenuHandler on the grandparent's fifth child to show menu 1 before
                // this panel deactivates itself.
                transform.parent.parent.GetChild(4).GetComponent<homeMenuHandler>().setMenu(1);
                gameObject.SetActive(false);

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
            // Mode 0 enlarges newUser, shows the name field and hides recovery; mode 1 mirrors
            // this. The button label is rewritten every frame from entry 7 or entry 8 of the
            // localized sign-in table.
            if (entrymode == 0)
            {

                newUser.localScale = Vector3.SmoothDamp(newUser.localScale, Vector3.one, ref reference6, 0.3f);
                olduser.localScale = Vector3.SmoothDamp(olduser.localScale, buttonOriginal, ref refernence2, 0.3f);
                nameEntry.localScale = Vector3.SmoothDamp(nameEntry.localScale, entryOriginal, ref reference3, 0.3f);
                recoverPasswordEntry.localScale = Vector3.SmoothDamp(recoverPasswordEntry.localScale, Vector3.zero, ref referenece4, 0.3f);
                signUp.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.SigninString[7];
            }
            else if (entrymode == 1)
            {

                newUser.localScale = Vector3.SmoothDamp(newUser.localScale, buttonOriginal, ref reference6, 0.3f);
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
        // Set before the pending check, so it is cleared even when the press sends nothing.
        playFab.firstTime = false;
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
            pending = true;
            // Swaps the button label for a waiting message, which CheckEntryMode no longer
            // overwrites now that pending is true.
            signUp.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.accountMenuString[6];



        }

    }

    /// <summary>
    /// Only starts the shrink; the menu switch and close happen in Update once scale reaches
    /// zero.
    /// </summary>
    public void backgame()
    {
        back = true;

    }

    
}
