/*
 * Runs a ball-selection panel with three options, where scrollbars act as on/off toggles and the
 * chosen mode is stored in MainControl.ballmode. When enabled, the panel grows from its current
 * scale toward full size. Calling backgame makes it shrink and deactivate, and it also applies the
 * current mode's material to every object in mainControl.balls. Choosing a different option
 * through chooseBall resets the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class ballchoiceHandler : MonoBehaviour
{
    public MainControl mainControl;
    bool inpos=false;
    bool back=false;
    Vector3 reference=Vector3.zero;
    void OnEnable()
    {
        inpos=false;
        back=false;
        // Children 1 to 3 are the three options, and child 0 is skipped. Option i shows
        // ballCounter.ballcount[i-1], so ballcount needs at least three entries.
        for(int i=1;i<4;i++)
        {
            transform.GetChild(i).GetChild(1).GetComponent<Text>().text="X"+ballCounter.ballcount[i-1];
        }
        for(int i=1;i<4;i++){
            // Only the active mode's option is forced to 1 (ballmode 0 maps to child 1), and the
            // other options keep their current values.
            if(i==MainControl.ballmode+1)
            transform.GetChild(i).GetChild(0).GetComponent<Scrollbar>().value=1;
        }
    }
    void Update(){
        if(!inpos)
        {
            transform.localScale = Vector3.SmoothDamp(transform.localScale,Vector3.one,ref reference,0.3f);
            // SmoothDamp only approaches its target, so the grow ends once x passes 0.99.
            if(transform.localScale.x+0.01>1){
                inpos=true;
            }
        }
        else
        {
            // The shrink is only checked after inpos is set, so a backgame call made mid-grow
            // waits until the panel reaches full size.
            if(back){
                transform.localScale = Vector3.SmoothDamp(transform.localScale,Vector3.zero,ref reference,0.3f);
                if(transform.localScale.x-0.01<0){
                    back=false;
                    gameObject.SetActive(false);
                }
            }
        }
    }
    public void backgame(){
        back=true;
        MainControl.close=false;
        foreach(GameObject obj in mainControl.balls)
        {
            // ballmode indexes ballMaterial directly, so ballMaterial needs an entry for each mode
            // from 0 to 2.
            obj.GetComponent<MeshRenderer>().material=mainControl.ballMaterial[MainControl.ballmode];
        }
    }
    public void chooseBall(int index)
    {
        Scrollbar scroll=transform.GetChild(index).GetChild(0).GetComponent<Scrollbar>();
        // A value above zero means the player switched this option on, so the other two are
        // cleared.
        if(scroll.value>0){
            if(index==1) {
                transform.GetChild(2).GetChild(0).GetComponent<Scrollbar>().value=0;
                transform.GetChild(3).GetChild(0).GetComponent<Scrollbar>().value=0;
            }
            else if(index==2)
            {
                transform.GetChild(1).GetChild(0).GetComponent<Scrollbar>().value=0;
                transform.GetChild(3).GetChild(0).GetComponent<Scrollbar>().value=0;
            }
            else
            {
                transform.GetChild(1).GetChild(0).GetComponent<Scrollbar>().value=0;
                transform.GetChild(2).GetChild(0).GetComponent<Scrollbar>().value=0;
            }
            // For example, index 3 while ballmode is 0 sets ballmode to 2 and resets the game.
            // Re-picking the active mode only clears the others.
            if(MainControl.ballmode!=index-1)
            {
                MainControl.ballmode=index-1;
                mainControl.ResetGame();
                scroll.value=1;
            }   
        }else{
            // If the active option is slid to zero, it is set back to 1, so the current mode
            // cannot be switched off.
            if(index-1==MainControl.ballmode){
                scroll.value=1;
            }
        }

    }
}
