/*
 * Pops a notice from zero scale up to endScale over poptime, holds it for timeToStay seconds, then
 * shrinks it over downtime and deactivates it. Each enable restarts the cycle from zero.
 */
using UnityEngine;

public class noticepop : MonoBehaviour
{
    public Vector3 endScale;
    public float poptime;
    public float downtime;
    public float timeToStay;
    private Vector3 reference;
    public bool called;

    RectTransform myTransform;
    public bool direction = true;
    private void OnEnable() {
        direction = true;
        called = false;
        myTransform = GetComponent<RectTransform>();
        myTransform.localScale = Vector3.zero;
        reference = Vector3.zero;
    }
    void Update()
    {
        Pop(direction);
    }
    private void Pop(bool way) {
        if (way)
        {
            myTransform.localScale = Vector3.SmoothDamp(myTransform.localScale, endScale, ref reference, poptime);
            // called stops Invoke from being scheduled again on every later frame while the scale
            // stays near endScale.
            if (myTransform.localScale.x + 0.01 > endScale.x && !called)
            {
                called = true;
                Invoke("ChangeDirection", timeToStay);
            }
        }
        else
        {
            // The same velocity reference is reused from the grow phase.
            myTransform.localScale = Vector3.SmoothDamp(myTransform.localScale, Vector3.zero, ref reference, downtime);
            if (myTransform.localScale.x - 0.01 < 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
    private void ChangeDirection() {
        direction = false;
    }
}
