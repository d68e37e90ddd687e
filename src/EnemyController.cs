/*
 * Drives one enemy on the grid. At spawn it finds the player's head by name and turns toward it.
 * Then, once per enemyActionRate seconds and only while GameController reports a running game, it
 * shoots toward the head, steps one unit toward it, or does nothing. Facing is kept to the four
 * axis directions, and the same facingDirection sets rotation, bullet placement, bullet direction
 * and the step. killEnemy leaves a pellet where the enemy stood, which the head can collect to
 * grow.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public GameObject enemyBulletPrefab;
    public GameObject pelletPrefab;
    public GameObject target;
    public GameObject gm;
    public Vector3 facingDirection = new Vector3(1, 0, 0);
    public float attackChance = 0.3f;
    public float moveChance = 0.7f;
    public float actionDelayAfterSpawn = 1.0f;
    public float enemyActionRate = 1.0f;

    private float nextAction;

    /// <summary>
    /// Called by a player bullet; the pellet is created before the enemy is destroyed so it takes
    /// the enemy's position and rotation.
    /// </summary>
    public void killEnemy()
    {
        Instantiate(pelletPrefab, transform.position, transform.rotation);
        Destroy(gameObject);
    }

    void targetPlayer()
    {
        // Looks up the head once; target keeps that reference for every later faceTarget call.
        target = GameObject.Find("Head(Clone)");
    }

    void faceRandomDirection()
    {
        float random = Random.value;
        if (random < 0.25)
        {
            facingDirection = new Vector3(0, 0, 1); //Up
        }
        else if (random < 0.50)
        {
            facingDirection = new Vector3(0, 0, -1); //Down
        }
        else if (random < 0.75)
        {
            facingDirection = new Vector3(-1, 0, 0); //Left
        }
        else
        {
            facingDirection = new Vector3(1, 0, 0); //Right
        }
        transform.eulerAngles = facingDirection;
    }

    void faceTarget()
    {
        float xDist;
        float zDist;

        xDist = transform.position.x - target.transform.position.x;
        zDist = transform.position.z - target.transform.position.z;

        // Chooses the axis with the larger gap, and picks the x axis on a tie. Example: an enemy
        // at x 3, z 0 and the head at x 0, z 2 give xDist 3 and zDist -2, so the enemy faces (-1,
        // 0, 0).
        if (Mathf.Abs(xDist) > Mathf.Abs(zDist))
        {
            if (xDist < 0)
            {
                facingDirection = new Vector3(1, 0, 0);
            }
            else
            {
                facingDirection = new Vector3(-1, 0, 0);
            }
        }
        else if (Mathf.Abs(zDist) > Mathf.Abs(xDist))
        {
            if (zDist < 0)
            {
                facingDirection = new Vector3(0, 0, 1);
            }
            else
            {
                facingDirection = new Vector3(0, 0, -1);
            }
        }
        else
        {
            if (xDist < 0)
            {
                facingDirection = new Vector3(1, 0, 0);
            }
            else
            {
                facingDirection = new Vector3(-1, 0, 0);
            }
        }

        // Maps the chosen direction to a yaw, such as 180 degrees for +x and 90 for +z.
        if (facingDirection.x == 1)
        {
            transform.eulerAngles = new Vector3(0, 180, 0);
        }
        else if (facingDirection.x == -1)
        {
            transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else if (facingDirection.z == 1)
        {
            transform.eulerAngles = new Vector3(0, 90, 0);
        }
        else if (facingDirection.z == -1)
        {
            transform.eulerAngles = new Vector3(0, 270, 0);
        }
    }

    void shootTowardsTarget()
    {
        faceTarget();
        // The bullet starts 0.88 units ahead and 0.1 lower, turned 90 degrees about z for x travel
        // or about x for z travel.
        GameObject enemyBullet = Instantiate(enemyBulletPrefab, transform.position, new Quaternion(0, 0, 0, 0));
        if (facingDirection.x == 1) //Right
        {
            enemyBullet.transform.eulerAngles = new Vector3(0, 0, 90);
            enemyBullet.transform.position = enemyBullet.transform.position + new Vector3(0.88f, -0.1f, 0);
        }
        else if (facingDirection.x == -1) //Left
        {
            enemyBullet.transform.eulerAngles = new Vector3(0, 0, 90);
            enemyBullet.transform.position = enemyBullet.transform.position + new Vector3(-0.88f, -0.1f, 0);
        }
        else if (facingDirection.z == 1) //Up
        {
            enemyBullet.transform.eulerAngles = new Vector3(90, 0, 0);
            enemyBullet.transform.position = enemyBullet.transform.position + new Vector3(0, -0.1f, 0.88f);
        }
        else if (facingDirection.z == -1) //Down
        {
            enemyBullet.transform.eulerAngles = new Vector3(90, 0, 0);
            enemyBullet.transform.position = enemyBullet.transform.position + new Vector3(0, -0.1f, -0.88f);
        }

        enemyBullet.GetComponent<EnemyBulletTravel>().bulletDir = facingDirection;
    }

    void moveTowardsTarget()
    { 
        faceTarget();

        // Probes the centre of the cell one unit ahead with a 0.4-unit sphere.
        Collider[] inFrontOfEnemy = Physics.OverlapSphere(transform.position + facingDirection, 0.4f);

        // A body segment or another enemy ahead stops the step.
        bool canMove = true;
        for (int i = 0; i < inFrontOfEnemy.Length; i++)
        {
            if (inFrontOfEnemy[i].gameObject.tag == "Body" || inFrontOfEnemy[i].gameObject.tag == "Enemy")
            {
                canMove = false;
            }
        }

        if (canMove)
        {
            transform.position = transform.position + facingDirection; //moves 1 unit forwards
        }
    }

    private void Start()
    {
        gm = GameObject.Find("GameController");
        targetPlayer();
        faceTarget();
        // The first action waits actionDelayAfterSpawn seconds from spawn.
        nextAction = Time.time + actionDelayAfterSpawn;
    }

    private void Update()
    {
        if (gm.GetComponent<GameController>().isGameGoing())
        {
            if (Time.time > nextAction)
            {
                // These are two separate draws. With attackChance 0.3 and moveChance 0.7 the enemy
                // shoots 30% of the time, moves 0.7 × 0.7 = 49% of the time, and idles the other
                // 21%.
                if (Random.value < attackChance)
                {
                    shootTowardsTarget();
                    //Attack
                }
                else if (Random.value < moveChance)
                {
                    moveTowardsTarget();
                    // Move
                }
                // The timer restarts after every outcome, idling included, so actions come at most
                // once per enemyActionRate seconds.
                nextAction = Time.time + enemyActionRate;
            }
        }
    }
}
