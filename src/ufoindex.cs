/*
 * Tags a game object with a public integer index field.
 */
using UnityEngine;
using UnityEngine.UI;

public class ufoIndex : MonoBehaviour {
    public int index;
}
