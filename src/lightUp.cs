/*
 * Lights one pinball lamp the first time something passes through it. It tints the child sprite
 * and records the hit in pinballMechanism's shared counter and in the array slot at this lamp's
 * index.
 */
using UnityEngine;

public class lightUp : MonoBehaviour
{
    public SpriteRenderer sr;
    public int index;
    public bool passed;
    public AudioSource lighupSound;

    void OnEnable()
    {
        sr = transform.GetChild(0).GetComponent<SpriteRenderer>();
    }
    void OnTriggerEnter(Collider other)
    {
        // passed keeps repeat passes from counting again until pinballJP resets it.
        if (!passed)
        {
            sr.color = new Color(0.39f, 1f, 1f, 1.0f);
            passed = true;
            pinballMechanism.lightUp++;
            pinballMechanism.lights[index] = true;
            lighupSound.Play();
        }

    }
}
