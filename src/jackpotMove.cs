/*
 * Rotates three transforms about their local forward axis every physics step, at speed1, speed2
 * and speed3 degrees per second respectively.
 */
using UnityEngine;

public class jackpotMove : MonoBehaviour
{
    public Rigidbody level1;
    public Rigidbody level2;
    public Rigidbody level3;
    public float speed1;
    public float speed2;
    public float speed3;

    void FixedUpdate()
    {
        level1.transform.Rotate(Vector3.forward * Time.deltaTime * speed1);
        level2.transform.Rotate(Vector3.forward * Time.deltaTime * speed2);
        level3.transform.Rotate(Vector3.forward * Time.deltaTime * speed3);
    }
}
