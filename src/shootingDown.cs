/*
 * Drops any bear-tagged object leaving this trigger by calling its goDown.
 */
using UnityEngine;

public class shootingDown : MonoBehaviour
{
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "bear")
        {
            other.gameObject.GetComponent<bearMechnism>().goDown();
        }

    }
}
