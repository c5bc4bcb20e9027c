/*
 * Drives one target bear. Trigger zones call setDirection to make it walk and goDown to drop it,
 * while ball collisions subtract MainControl.cannondamage from HP. FixedUpdate moves a walking
 * bear and pulses two child markers at each hit point. At zero HP, Die pays the reward into
 * MainControl.addball and stops the bear. The object is destroyed five seconds later. The down
 * flag is set only in Die and blocks later direction and drop calls.
 */
using UnityEngine;

public class bearMechnism : MonoBehaviour
{
    bool face = true;
    public GameObject coin;
    public GameObject reward;

    public int HP = 2;
    public int rewardAmount = 4;
    bool walk;
    bool down;
    /// <summary>
    /// hit[0] starts the marker pulse in FixedUpdate; hitD[i] is true while child i grows and false
    /// while it shrinks.
    /// </summary>
    bool[] hit;
    bool[] hitD;
    Animator animator;
    BoxCollider myCollider;

    Vector3[] reference;

    public AudioSource[] hits = new AudioSource[4];
    // Start is called before the first frame update
    void Start()
    {
        animator = transform.GetComponent<Animator>();
        myCollider = transform.GetComponent<BoxCollider>();
        reference = new Vector3[] { Vector3.zero, Vector3.zero };
        hit = new bool[2];
        hitD = new bool[] { true, true };

        foreach(AudioSource a in hits)
        {
            a.volume = adjustments.volume2;
        }
    }

    private void FixedUpdate()
    {
        if (walk && down == false)
        {
            // Moves along the bear's own x axis at 3 units per second, so a bear turned by
            // setDirection walks the other way in world space.
            transform.Translate(Vector3.right * Time.deltaTime * 3 );
        }

        if (hit[0])
        {
            Hit();
        }
    }

    /// <summary>
    /// Reverses goDown's 3-unit local z step two seconds after it, using the same face test so the
    /// two moves cancel.
    /// </summary>
    void regainCollision()
    {
        if (face == true)
        {
            transform.Translate(Vector3.forward*3);
        }
        else
        {
            transform.Translate(Vector3.back*3);
        }
    }

    public void setDirection( bool direction)
    {
        if (down == false)
        {
            animator.SetTrigger("turnFoward");
            animator.SetBool("turnBack", false);
            walk = true;

            if (direction == false)
            {
                face = false;

                // Euler (0, -180, 0) turns the bear half a turn about y, so its local right points
                // the other way.
                transform.rotation = Quaternion.Euler(Vector3.down * 180);
            }
            else
            {
                face = true;
                transform.rotation = Quaternion.Euler(Vector3.zero);
            }

        }
    }

    public void goDown()
    {
        if (down == false)
        {
            animator.SetBool("turnBack", true);
            Invoke("regainCollision", 2f);
            walk = false;
            if (face == true)
            {
                transform.Translate(Vector3.back * 3);
            }
            else
            {
                transform.Translate(Vector3.forward*3);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "ball")
        {
            // Both markers jump to the contact point, at depth 1 and 4, and their pulse restarts
            // from the grow phase.
            transform.GetChild(0).transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y, 1f);
            transform.GetChild(1).transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y, 4f);
            hit[1] = true;
            hitD[1] = true;
            hit[0] = true;
            hitD[0] = true;

            // Integer Range excludes 3, so a normal hit plays one of the first three sounds and
            // hits[3] is kept for the kill.
            hits[Random.Range(0, 3)].Play();

            HP -= MainControl.cannondamage;

            if (HP <= 0)
            {
                GameObject newCoin = Instantiate(coin);
                newCoin.transform.position = collision.contacts[0].point;

                GameObject newReward = Instantiate(reward);
                newReward.transform.position = collision.contacts[0].point;

                newReward.GetComponent<TextMesh>().text = "+" + rewardAmount;

                MainControl.addball += rewardAmount;

                hits[3].Play();
                Die();
            }
            else if(HP <= MainControl.cannondamage)
            {
                transform.GetComponent<Rigidbody>().mass = 0.01f;
            }

        }
    }

    private void Hit()
    {
        for (int i = 0; i < 2; i++)
        {
            Vector3 scale = transform.GetChild(i).transform.localScale;

            if (hitD[i])
            {
                transform.GetChild(i).transform.localScale = Vector3.SmoothDamp(scale, Vector3.one * 2, ref reference[i], 0.1f);

                // Growth ends once x is within 0.001 of 2, since SmoothDamp approaches the target
                // without necessarily reaching it; the marker then shrinks toward zero.
                if (scale.x + 0.001 > 2)
                {
                    hitD[i] = false;
                }
            }
            else
            {
                transform.GetChild(i).transform.localScale = Vector3.SmoothDamp(scale, Vector3.zero, ref reference[i], 0.05f);
            }

        }
    }

    void Die()
    {
        // The disabled collider stops further ball hits, zero drag lets the body drift, and down
        // halts walking until destruction.
        myCollider.enabled = false;
        transform.GetComponent<Rigidbody>().drag = 0f;
        Invoke("DestroyBear", 5f);
        down = true;
    }

    void DestroyBear()
    {
        Destroy(gameObject);
    }
}
