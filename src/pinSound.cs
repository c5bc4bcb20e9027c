/*
 * Plays one of five assigned audio sources, chosen at random, on every collision.
 */
using UnityEngine;

public class pinSound : MonoBehaviour
{
    AudioSource pinsound;
    public AudioSource[] pinsounds = new AudioSource[5];
    private void OnCollisionEnter(Collision collision)
    {
        pinsounds[Random.Range(0, 5)].Play();
    }
}
