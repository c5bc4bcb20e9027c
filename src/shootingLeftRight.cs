/*
 * Redirects bears entering this trigger according to the mode set in direction.
 */
using UnityEngine;

public class shootingLeftRight : MonoBehaviour
{
    /// <summary>
    /// 0 picks left or right at random, 1 sends setDirection(true), 2 sends false, and 3 either
    /// drops the bear or sends false with even odds. Any other value does nothing.
    /// </summary>
    public int direction;

    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.tag == "bear")
        {
            if (direction == 0)
            {
                // Random.value above 0.5 sends false, so each side is chosen about half the time.
                if(Random.value > 0.5f)
                {
                    other.gameObject.GetComponent<bearMechnism>().setDirection(false);
                }
                else
                {
                    other.gameObject.GetComponent<bearMechnism>().setDirection(true);
                }
            }
            else if (direction == 1)
            {
                other.gameObject.GetComponent<bearMechnism>().setDirection(true);
            }
            else if (direction == 2)
            {
                other.gameObject.GetComponent<bearMechnism>().setDirection(false);
            }
            else if(direction == 3)
            {
                if (Random.value > 0.5f)
                {
                    other.gameObject.GetComponent<bearMechnism>().goDown();
                }
                else
                {
                    other.gameObject.GetComponent<bearMechnism>().setDirection(false);
                }
            }
        }

    }
}
