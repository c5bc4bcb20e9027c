using System.Collections.Generic;
using UnityEngine;

// Put on a prefab: records every copy the game makes of it (notices, reward texts, prizes).
public class Seen : MonoBehaviour
{
    public static List<GameObject> all = new List<GameObject>();
    void Awake() { all.Add(gameObject); }
}
