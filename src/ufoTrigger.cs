/*
 * Acts as a trigger volume for the UFO. While checking is set, anything entering flags
 * UFOmechanism.touch. While sucking is set, it pushes rigidbodies upward every physics step. When
 * such a body leaves, it marks that body's bingo slot, destroys it and sets resetC.
 */
using UnityEngine;

public class ufoTrigger : MonoBehaviour
{
    public static bool checking=true;
    public static bool sucking;
    int count=0;
    void OnTriggerEnter(Collider other)
    {
        count++;
        if(checking){
            UFOmechanism.touch=true;
        }
    }
    void OnTriggerStay(Collider other){
        if(sucking){
            UFOmechanism.sucking=true;
            Rigidbody newrigid=other.GetComponent<Rigidbody>();
            // This force is applied on each physics step the collider stays inside.
            if(newrigid!=null)newrigid.AddForce(Vector3.up*40);
        }
    }
    void OnTriggerExit(Collider other)
    {
        count--;
        if(sucking){
            Rigidbody newrigid=other.GetComponent<Rigidbody>();
            if(newrigid!=null)
            {
                // ufoIndex values start at 1, so index 1 marks bingo[0].
                int index=newrigid.gameObject.GetComponent<ufoIndex>().index;
                UFOmechanism.bingo[index-1]=true;
                Destroy(newrigid.gameObject);
                UFOmechanism.resetC=true;
            }
        }
    }
}
