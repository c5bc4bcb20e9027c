/*
 * Spins the object about its local z axis at speed degrees per second each physics step; direction
 * picks the sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class rotateBody : MonoBehaviour
{
    public float speed;
    public bool direction;
    private void FixedUpdate()
    {
        if (direction)
        {
            transform.Rotate(Vector3.forward * Time.deltaTime * speed);
        }
        else
        {
            transform.Rotate(Vector3.back * Time.deltaTime * speed);

        }
    }
}
