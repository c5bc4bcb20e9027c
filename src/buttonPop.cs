/*
 * Pops a UI element in when enabled, scaling its RectTransform from zero toward endScale over
 * poptime and then stopping. Setting direction to false and pop to true makes it shrink over
 * downtime and deactivate itself.
 */
using UnityEngine;

public class buttonPop : MonoBehaviour
{
    public Vector3 endScale;
    public float poptime;
    public float downtime;
    public bool direction=true;
    public bool pop=true;
    Vector3 reference;

    RectTransform myTransform;
    void OnEnable()
    {
        direction=true;
        pop=true;
        myTransform=GetComponent<RectTransform>();
        myTransform.localScale=Vector3.zero;
        reference=Vector3.zero;
    }
    void Update(){
        if(pop){
            Pop(direction);
        }
    }
    void Pop(bool way)
    {
        if(way){
            myTransform.localScale=Vector3.SmoothDamp(myTransform.localScale,endScale,ref reference,poptime);
            // SmoothDamp never lands exactly, so growth stops within 0.01 of endScale.x. Only the
            // x axis is checked.
            if(myTransform.localScale.x+0.01>endScale.x){
                pop=false;
            }
        }
        else{
            myTransform.localScale=Vector3.SmoothDamp(myTransform.localScale,Vector3.zero,ref reference,downtime);
            // The shrink ends once x falls below 0.01, and the object is then disabled.
            if(myTransform.localScale.x-0.01<0){
                gameObject.SetActive(false);
            }
        }
    }
}
