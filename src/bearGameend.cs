/*
 * Any collider entering this trigger ends the round: it sets transition flags and
 * shootingMechanism.gameEnd, then plays the end sound.
 */
using UnityEngine;

public class bearGameend : MonoBehaviour
{
    public AudioSource gameendSound;

    private void OnTriggerEnter(Collider other)
    {
        MainControl.transit = true;
        MainControl.transitMode = 0;
        shootingMechanism.gameEnd = true;
        gameendSound.Play();
    }
}
