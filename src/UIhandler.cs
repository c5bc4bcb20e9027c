using UnityEngine;

/// <summary>
/// Opens panels by child index; during a pending transit, or while the gates are opening, it
/// records a uicalled code instead, and the panel opens once the gates have shut again.
/// </summary>
public class UIhandler : MonoBehaviour
{
    public void HomeMenuUP()
    {

        MainControl.homemenu = true;
        if (!MainControl.gateClosed)
        {
            if (!MainControl.pendingTransit)
            {
                transform.GetChild(4).gameObject.SetActive(true);
            }
            else
            {
                MainControl.uicalled = 1;
            }
        }
        else
        {
            MainControl.uicalled = 1;
        }

    }
    public void settingUp(int index)
    {
        MainControl.homemenu = true;
        if (!MainControl.gateClosed)
        {
            if (!MainControl.pendingTransit)
            {
                // Child 11 + index, so index 0 opens child 11 and index 1 child 12.
                transform.GetChild(11 + index).gameObject.SetActive(true);
            }
            else
            {
                MainControl.uicalled = 3 + index;
            }
        }
        else
        {
            MainControl.uicalled = 3 + index;
        }
    }
    public void ballUp()
    {
        // Outside mode 0 or during transit, homemenu is left unchanged too.
        if (!MainControl.transit && MainControl.gameMode == 0) {
            MainControl.homemenu = true;
            if (!MainControl.gateClosed)
            {
                if (!MainControl.pendingTransit)
                {
                    transform.GetChild(13).gameObject.SetActive(true);
                }
                else
                {
                    MainControl.uicalled = 5;
                }
            }
        }
    }
}
