/*
 * Destroys every rigidbody that enters its trigger. In gameMode 1 it first marks that ball's bingo
 * slot, using the 1-based ufoIndex, so index 1 sets bingo[0].
 */
using UnityEngine;

public class destroyer : MonoBehaviour
{
    void  OnTriggerEnter(Collider other)
    {
        Rigidbody rig = other.GetComponent<Rigidbody>();
        if(rig!=null)
        {
            if(MainControl.gameMode ==1)
            {
                int ballindex = rig.gameObject.GetComponent<ufoIndex>().index;
                UFOmechanism.bingo[ballindex-1] = true;
            }
            Destroy(rig.gameObject);
            
        }
    }

}
