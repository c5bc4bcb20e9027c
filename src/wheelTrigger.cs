/*
 * Pays the wheel slot that the stopped pointer touches. It spawns a notice showing balls or extra
 * chances, then disables itself and tells wheelMechanism the spin has finished.
 */
using UnityEngine;

public class wheelTrigger : MonoBehaviour
{
    public int reward;
    public GameObject notice;
    void OnTriggerStay (Collider other)
    {
        GameObject toCreate = Instantiate(notice);
        toCreate.transform.position = new Vector3(0.2f, 17.3f, -28.0f);
        if(reward != -1)
        {
            toCreate.GetComponent<TextMesh>().text = "+" + reward;
            MainControl.addball += reward;
        }
        else
        {
            toCreate.GetComponent<TextMesh>().text = "CHANCE+2";
            // Together with the decrement below, a chance slot is a net gain of one spin; for
            // example, 1 becomes 1 + 2 - 1 = 2. A ball reward uses up the spin, so 1 becomes 0.
            wheelMechanism.chance += 2;
        }
        // Disabling the trigger stops repeated OnTriggerStay calls from paying again in later
        // steps.
        gameObject.SetActive(false);
        wheelMechanism.finish = true;
        wheelMechanism.chance--;
    }
}
