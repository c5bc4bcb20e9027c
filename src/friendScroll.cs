/*
 * Shows up to ten friends, stored as names and levels in static arrays, through five recycled bars
 * that scroll as a loop. moveQueue shifts every bar by the slider's change and records which way
 * it went. Update then shrinks bars that leave the visible band, and moves a bar that reaches zero
 * size 5.9 units past its neighbour, refilling it with the next or previous friend. currentHolding
 * maps each bar to the friend it shows, and takeReward reads it. Update also scales the name-input
 * panel in or out according to nameUp.
 */
using UnityEngine;
using UnityEngine.UI;

public class friendScroll : MonoBehaviour
{
    public static string[] friendlists=new string[10]{"NONE","NONE","NONE","NONE","NONE","NONE","NONE","NONE","NONE","NONE"};
    public static int[] friendLevel=new int[10];
    /// <summary>
    /// Maps bars to friend indices and starts as bars 0 to 4 showing friends 0 to 4. Because it is
    /// static, it keeps its value across re-enables.
    /// </summary>
    public static int[] currentHolding={0,1,2,3,4};
    public static int numberOfFriend=0;
    public static double currentTime=0;
    public Transform[] allbar=new Transform[5];
    public Text money;
    public GameObject notice;
    public playSound uisounds;
    public static bool nameUp=false;
    public Transform inputName;
    public playFab datamanager;
    public static int selectedFriend=-1;
    /// <summary>
    /// Holds the slider value from the previous moveQueue call, so only the change since then moves
    /// the bars.
    /// </summary>
    float now=0;
    Vector3 scales;
    Vector3 nameEndScale=new Vector3(0.3f,0.3f,0.3f);
    Vector3 reference=Vector3.zero;
    bool direction=true;
    void OnEnable()
    {
        setFriends();
    }
    public void setFriends()
    {
        for(int i=0;i<5;i++){
            int index=currentHolding[i];
            allbar[i].GetChild(0).GetComponent<Text>().text=friendlists[index];
            allbar[i].GetChild(1).GetChild(1).GetComponent<Text>().text=friendLevel[index]+"";
        }

    }

    void Update()
    {
        if(direction)
        {
            for(int i=0;i<5;i++){
                float index=allbar[i].localPosition.y;
                if(index>8){
                    // Above y=8 the scale falls linearly, so y=8.5 gives 0.5 and the bar vanishes
                    // near y=8.99.
                    float scale=1-(index-8);
                    if(scale>0.01){
                        scales.Set(scale,scale,scale);
                        allbar[i].localScale=scales;
                    }
                    else
                    {
                        allbar[i].localScale=Vector3.zero;
                        // (i+4)%5 is the previous bar in cycle order (bar 0 uses bar 4). The
                        // recycled bar goes 5.9 units below it and takes the friend after that
                        // bar's friend.
                        int backIndex=(i+4)%5;
                        allbar[i].localPosition=allbar[backIndex].localPosition+Vector3.down*5.9f;
                        int temp=currentHolding[backIndex]+1;
                        // Past the tenth friend the bar is still moved, but it keeps its old text
                        // and mapping.
                        if(temp<10){
                            allbar[i].GetChild(0).GetComponent<Text>().text=friendlists[temp];
                            allbar[i].GetChild(1).GetChild(1).GetComponent<Text>().text=friendLevel[temp]+"";
                            currentHolding[i]=temp;
                        }
                    }
                }else if(index>-15){
                    // Between y=-15 and -14 a bar grows back in, so y=-14.5 gives scale 0.5.
                    float scale=index+15;
                    if(scale<0.99) {
                        scales.Set(scale,scale,scale);
                        allbar[i].localScale=scales;
                    }
                    else
                    {
                        allbar[i].localScale=Vector3.one;
                    }
                }
            }
        }
        else
        {
            for(int i=0;i<5;i++){
                float index=allbar[i].localPosition.y;
                // This mirrors the upward case: below y=-14 bars shrink, and a vanished bar goes
                // 5.9 units above bar (i+1)%5 and shows the friend before it, unless that index
                // would drop below zero.
                if(index<-14){
                    float scale=1-(-14-index);
                    if(scale>0.01f){
                        scales.Set(scale,scale,scale);
                        allbar[i].localScale=scales;
                    }
                    else
                    {
                        allbar[i].localScale=Vector3.zero;
                        int backIndex=(i+1)%5;
                        int temp=currentHolding[backIndex]-1;
                        allbar[i].localPosition=allbar[backIndex].localPosition+Vector3.up*5.9f;
                        if(temp>=0){
                            allbar[i].GetChild(0).GetComponent<Text>().text=friendlists[temp];
                            allbar[i].GetChild(1).GetChild(1).GetComponent<Text>().text=friendLevel[temp]+"";
                            currentHolding[i]=temp;
                        }
                    }
                }else if(index<9){
                    // At y=8.5 the scale is 0.5, and from 8.01 downward the bar is full size.
                    float scale=9-index;
                    if(scale<0.99) {
                        scales.Set(scale,scale,scale);
                        allbar[i].localScale=scales;
                    }
                    else
                    {
                        allbar[i].localScale=Vector3.one;
                    }
                }
            }
        }
        if(nameUp)
        inputName.localScale=Vector3.SmoothDamp(inputName.localScale,nameEndScale,ref reference,0.3f);
        else{
            inputName.localScale=Vector3.SmoothDamp(inputName.localScale,Vector3.zero,ref reference,0.3f);
        }
    }
    public void moveQueue(float input){
        if(input>now){
            for(int i=0;i<5;i++)
            {
                // For example, moving the slider from 0.2 to 0.3 translates each bar 3.5 units up.
                allbar[i].Translate(Vector3.up*(input-now)*35);
            }
            direction=true;
        }
        else
        {
            for(int i=0;i<5;i++)
            {
                allbar[i].Translate(Vector3.down*(now-input)*35);
            }
            direction=false;
        }
        now=input;
    }
    public void takeReward(int index)
    {
        int setindex=currentHolding[index];
        // selectedFriend stores the friend index rather than the bar index.
        selectedFriend=setindex;
    }
    public void bringNameInput()
    {
        if(playFab.loggedIn){
            // The name input only opens below ten friends. Otherwise an error sound plays and a
            // notice shows accountMenuString[4].
            if(numberOfFriend<10){
                nameUp=true;
            }else{
                uisounds.playUIsound(1);
                notice.SetActive(true);
                notice.transform.GetChild(0).GetComponent<Text>().text=adjustments.languageMessages.accountMenuString[4];
            }
        }
        else{
            // When the player is not logged in, the notice shows accountMenuString[5] instead.
            uisounds.playUIsound(1);
            notice.SetActive(true);
            notice.transform.GetChild(0).GetComponent<Text>().text=adjustments.languageMessages.accountMenuString[5];
        }
    }
}
