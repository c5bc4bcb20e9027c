/*
 * Plays the UI sound at the given index in the sounds array.
 */
using UnityEngine;

public class playSound : MonoBehaviour
{
    public AudioSource[] sounds = new AudioSource[5];

    public void playUIsound(int index)
    {
        sounds[index].Play();
    }
}
