/*
 * Shows up to two queued strings whenever the panel is enabled, taking them off the end of the
 * shared static messages list. It then scales the panel in with smooth damping, and after backgame
 * it scales the panel out and deactivates it. Older entries stay in the list for later enables.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class messageHander : MonoBehaviour
{
    public static List<string> messages = new List<string>();
    bool inpos;
    bool back;
    public Text message1;
    public Text message2;
    public GameObject box1;
    public GameObject box2;
    public GameObject notice;
    Vector3 reference = Vector3.zero;

    private void OnEnable() {
        notice.SetActive(false);
        inpos = false;
        back = false;
        if (messages.Count > 1) {
            box1.SetActive(true);
            box2.SetActive(true);
            // The second-newest string goes in box1 and the newest in box2, and both are then
            // removed from the end.
            message1.text = messages[messages.Count - 2];
            message2.text = messages[messages.Count - 1];
            messages.RemoveAt(messages.Count - 1);
            messages.RemoveAt(messages.Count - 1);
        } else if (messages.Count > 0) {
            box1.SetActive(true);
            box2.SetActive(false);
            // With exactly one entry, index 0 and the last index name the same item.
            message1.text = messages[0];
            messages.RemoveAt(messages.Count - 1);
        }
        else {
            box1.SetActive(false);
            box2.SetActive(false);
        }
    }
    void Update()
    {
        if (!inpos) {
            transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.one, ref reference, 0.3f);
            // SmoothDamp only approaches its target, so the grow counts as done once x is within
            // 0.01 of 1.
            if (transform.localScale.x + 0.01 > 1) {
                inpos = true;
            }
        }
        else if (back) {
            transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.zero, ref reference, 0.3f);
            if (transform.localScale.x - 0.01 < 0) {
                back = false;
                gameObject.SetActive(false);
            }
        }
    }

    public void backgame() {
        back = true;
        MainControl.close = false;
    }
}
