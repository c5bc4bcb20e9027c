/*
 * Runs a settings panel that loads the stored music and sound volumes into two scrollbars on
 * enable, and scales in or out like the other panels. The volume setters push a slider value onto
 * the AudioSources under sounds and store it in adjustments. setlanguage reloads a JSON language
 * file and copies its strings into the Text arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public class settingHandler : MonoBehaviour
{
    public Text[] accountText;
    public Text[] buttonText;
    public Text[] signinText;
    public Text[] TutText;
    public Text[] OtherText;
    bool inpos;
    bool back;
    public adjustments sounds;
    Vector3 reference = Vector3.zero;



    private void OnEnable() {
        inpos = false;
        back = false;
        // Children 2 and 3 must each carry a Scrollbar.
        transform.GetChild(2).GetComponent<Scrollbar>().value = adjustments.volume;
        transform.GetChild(3).GetComponent<Scrollbar>().value = adjustments.volume2;
    }
    void Update()
    {
        if (!inpos)
        {
            transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.one, ref reference, 0.3f);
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
                gameObject.SetActive(false);
            }
        }
    }

    public void backgame() {
        back = true;
        MainControl.close = false;
    }
    public void setVolumeSong(float volume) {
        foreach (AudioSource x in sounds.transform.GetComponents<AudioSource>()) {
            // Music plays at half the slider value while the full value is stored; for example,
            // 0.8 sets each source to 0.4 and stores 0.8.
            x.volume = volume/2;
        }
        adjustments.volume = volume;
    }
    public void setVolumeSound(float volume) {

        // Sound effects sit on the first four children of sounds and take the slider value
        // unscaled.
        foreach (AudioSource x in sounds.transform.GetChild(0).GetComponents<AudioSource>()) {
            x.volume = volume;
        }
        foreach (AudioSource x in sounds.transform.GetChild(1).GetComponents<AudioSource>())
        {
            x.volume = volume;
        }
        foreach (AudioSource x in sounds.transform.GetChild(2).GetComponents<AudioSource>())
        {
            x.volume = volume;
        }
        foreach (AudioSource x in sounds.transform.GetChild(3).GetComponents<AudioSource>())
        {
            x.volume = volume;
        }
        adjustments.volume2 = volume;
    }


    public void setlanguage(int index) {
        TextAsset asset;
        // Any index other than 0 to 3 falls back to ChineseT, but the raw index is still stored in
        // adjustments.language.
        switch (index) {
            case 0:
                asset = Resources.Load<TextAsset>("English");
                break;
            case 1:
                asset = Resources.Load<TextAsset>("Chinese");
                break;
            case 2:
                asset = Resources.Load<TextAsset>("Japanese");
                break;
            case 3:
                asset = Resources.Load<TextAsset>("ChineseT");
                break;
            default:
                asset = Resources.Load<TextAsset>("ChineseT");
                break;
        } 
        
        
        string dataAsJson = asset.text;
        // FromJsonOverwrite fills the existing object in place, so fields absent from the JSON
        // keep their old values.
        JsonUtility.FromJsonOverwrite(dataAsJson, adjustments.languageMessages);
        adjustments.language = index;
        // The loop bounds are fixed, so each Text and string array must have at least that many
        // entries or indexing throws.
        for (int i = 0; i < 4; i++) {
            accountText[i].text = adjustments.languageMessages.accountMenuString[i];
        }
        for (int i = 0; i < 5; i++)
        {
            buttonText[i].text = adjustments.languageMessages.buttonText[i];
        }
        for (int i = 0; i < 7; i++)
        {
            if (signinText[i] != null) {
                signinText[i].text = adjustments.languageMessages.SigninString[i];
            }
        }
        // signinText slots 7 to 12 reuse SigninString entries 0 to 5; they must not be null, and
        // the array needs 13 slots.
        for (int i = 0; i < 6; i++)
        {
            signinText[7+i].text = adjustments.languageMessages.SigninString[i];
        }
        for (int i = 0; i < 17; i++)
        {
            if (TutText[i] != null)
            {
                TutText[i].text = adjustments.languageMessages.tutorialString[i];
            }
        }
    }
}
