/*
 * Moves an object back and forth along x when direction is true, or along y when it is false,
 * inside a band of width range centred on its start; change holds the current heading and flips at
 * each band edge. When changeDirection is set, it instead steps until it is within one step of the
 * centre, then switches to the other axis by swapping centre with centre2, the start coordinate on
 * that axis.
 */
using UnityEngine;

public class movingBody : MonoBehaviour
{
    public float speed;
    public float range;
    public bool direction;
    public bool changeDirection;
    public bool willchange;
    public bool reverse;
    /// <summary>
    /// centre is the start coordinate on the active axis; centre2, on the other axis, is filled
    /// only when willchange is true and otherwise stays 0.
    /// </summary>
    float centre;
    float centre2;
    void Start()
    {
        if (!willchange)
        {
            if (direction)
            {
                centre = transform.position.x;
            }
            else
            {
                centre = transform.position.y;
            }
        }
        else
        {
            if (direction)
            {
                centre = transform.position.x;
                centre2 = transform.position.y;
            }
            else
            {
                centre = transform.position.y;
                centre2 = transform.position.x;
            }
        }
    }
    /// <summary>
    /// Current heading: it flips to false above centre + range / 2 and to true below centre - range
    /// / 2, and keeps its value between them.
    /// </summary>
    public bool change = true;
    public bool bumper = true;
    void FixedUpdate()
    {
        // Bounds use world position, while Translate moves in local space.
        Vector3 trans = transform.position;
        if (changeDirection == false)
        {
            if (direction)
            {
                // Example: centre 0 and range 4 turn the object at x 2 and x -2; reverse swaps
                // which way change moves it.
                if (trans.x > centre + (range / 2))
                {
                    change = false;
                }
                else if (trans.x < centre - (range / 2))
                {
                    change = true;
                }
                if (reverse)
                {
                    if (change)
                    {
                        transform.Translate(Vector3.right * speed * Time.deltaTime);
                    }
                    else
                    {
                        transform.Translate(Vector3.left * speed * Time.deltaTime);
                    }
                }
                else
                {
                    if (change)
                    {
                        transform.Translate(Vector3.left * speed * Time.deltaTime);
                    }
                    else
                    {
                        transform.Translate(Vector3.right * speed * Time.deltaTime);
                    }
                }

            }
            else
            {
                if (trans.y > centre + (range / 2))
                {
                    change = false;
                }
                else if (trans.y < centre - (range / 2))
                {
                    change = true;
                }
                // Bounds are checked on world y while the step goes along local up and down when
                // bumper is true, or local forward and back when it is false.
                if (bumper)
                {
                    if (change)
                    {
                        transform.Translate(Vector3.up * speed * Time.deltaTime);
                    }
                    else
                    {
                        transform.Translate(Vector3.down * speed * Time.deltaTime);
                    }
                }
                else
                {
                    if (change)
                    {
                        transform.Translate(Vector3.forward * speed * Time.deltaTime);
                    }
                    else
                    {
                        transform.Translate(Vector3.back * speed * Time.deltaTime);
                    }
                }


            }
        }
        else
        {
            // Within one step of the centre counts as there.
            float step = speed * Time.deltaTime;
            // Steps along local right when x is above the centre and local left when it is below.
            if (direction)
            {
                if (trans.x > centre + step)
                {
                    transform.Translate(Vector3.right * speed * Time.deltaTime);
                }
                else if (trans.x < centre - step)
                {
                    transform.Translate(Vector3.left * speed * Time.deltaTime);
                }
                else
                {
                    // At the centre it moves to the other axis and exchanges the stored centres.
                    direction = false;
                    changeDirection = false;
                    float temp = centre;
                    centre = centre2;
                    centre2 = temp;
                }

            }
            else
            {
                if (trans.y > centre + step)
                {
                    transform.Translate(Vector3.back * speed * Time.deltaTime);
                }
                else if (trans.y < centre - step)
                {
                    transform.Translate(Vector3.forward * speed * Time.deltaTime);
                }
                else
                {
                    // The y branch returns to the x axis in the same way.
                    direction = true;
                    changeDirection = false;
                    float temp = centre;
                    centre = centre2;
                    centre2 = temp;
                }
            }
        }
    }
}
