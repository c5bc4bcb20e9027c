/*
 * Runs a shooting round. Update first raises the cannon for three seconds, then spawns a bear
 * child every 1.5 seconds, each tougher and better paid as level rises. Spawned bears are tracked
 * in balls, so OnDisable can destroy them and reset the cannon once bearGameend has set gameEnd.
 */
using System.Collections.Generic;
using UnityEngine;

public class shootingMechanism : MonoBehaviour
{
    public static bool gameEnd;
    public static bool cannonReady = false;
    public GameObject bear;
    public Transform cannon;

    List<GameObject> balls = new List<GameObject>();

    float spawnrate = 1.5f;
    float time;

    int level;

    void Update()
    {
        if (cannonReady == false)
        {
            time += Time.deltaTime;
            inplace();
        }
        else
        {
            time += Time.deltaTime;
            gameOn(time);
        }
    }

    void gameOn(float input)
    {
        if (input > spawnrate)
        {
            GameObject newBear = Instantiate(bear);
            // HP grows by one every five spawns through integer division: spawns 0 to 4 get 2, and
            // spawns 5 to 9 get 3.
            newBear.GetComponent<bearMechnism>().HP = 2 + level / 5;

            if(2+level/5 <= MainControl.cannondamage)
            {
                newBear.GetComponent<Rigidbody>().mass = 0.01f;
            }

            // Integer Range excludes its upper bound, so spawn 7 draws 2 or 3. The multipliers
            // scale that and the cast truncates, so 3 times 1.5 gives 4.
            newBear.GetComponent<bearMechnism>().rewardAmount = (int)(Random.Range(2, level / 5 + 3) * MainControl.shootingMultipler*MainControl.weekbonus[2]);
            newBear.transform.SetParent(transform);
            

            balls.Add(newBear);

            time = 0;
            level += 1;
        }
    }

    void inplace()
    {
        if (time < 3f)
        {
            // At 5 units per second for three seconds, the cannon rises about 15 units.
            cannon.Translate(Vector3.up * Time.deltaTime *5);
        }
        else
        {
            cannonReady = true;
            time = 0;
        }
    }
    private void OnDisable()
    {
        // gameEnd gates the reset, so a disable that is not a round end leaves the cannon, bears
        // and level as they were.
        if (gameEnd == true)
        {
            cannonReady = false;
            time = 0;
            cannon.localPosition = new Vector3(-17.02f,-25.8f,0);
            cannon.localRotation = Quaternion.Euler(Vector3.zero);
            foreach (GameObject a in balls)
            {
                Destroy(a);
            }

            balls.Clear();
            level = 0;
            gameEnd = false;
        }
    }
}
