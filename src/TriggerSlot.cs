/*
 * Takes in a ball that enters the slot trigger. The ball is stopped and hidden, the shared ability
 * charge at index 1 grows, and one or two spins are queued on slotMechanism.slotchance.
 */
using UnityEngine;

public class TriggerSlot : MonoBehaviour
{
    public static float slottrickCharge = 0.05f;
    public ParticleSystem starEffect;
    public AudioSource sound;
    void OnTriggerEnter (Collider other)
    {
        other.GetComponent<Rigidbody>().velocity = Vector3.zero;
        other.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        other.gameObject.SetActive(false);
        sound.Play();
        // The charge is capped at 1. For example, 0.97 plus 0.05 times a week bonus of 1 would
        // reach 1.02, so the charge is set to 1 instead.
        if (abilityHandler.abilityCharge[1] + slottrickCharge * MainControl.weekbonus[8] < 1f)
        {
            abilityHandler.abilityCharge[1] += slottrickCharge * MainControl.weekbonus[8];
        }
        else
        {
            abilityHandler.abilityCharge[1] = 1f;
        }
        // A roll below slotBonusChance queues one spin, and any other roll queues two.
        if (Random.value < MainControl.slotBonusChance)
        {
            slotMechanism.slotchance += 1;
        }
        else
        {
            slotMechanism.slotchance += 2;
        }
        if (!starEffect.isPlaying)
        {
            starEffect.Play();
        }
    }
}
