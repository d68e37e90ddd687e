/*
 * Controls the snake's head and owns its body list. Each frame it latches key presses and moves
 * the head one grid unit if the target cell is open. The body is dragged along, or grows by one
 * when a pellet is taken. It also fires with a cooldown, kills the head on enemy contact, and
 * trims segments marked by BodyDamage. PlayerBulletTravel reads SnakeBody to size the kill score,
 * and enemy bullets call KillHead.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the segment right behind the head; higher indexes run toward the tail.
    /// </summary>
    public List<GameObject> SnakeBody = new List<GameObject>();
    public GameObject bodyPrefab;
    public GameObject bulletPrefab;
    public GameObject gm;
    /// <summary>
    /// Stays false once KillHead runs, which stops all input handling.
    /// </summary>
    bool alive = true;
    public float bulletSpeed;
    Vector3 facingDirection = new Vector3(1, 0, 0);
    public float fireRate = 1.0f;
    public Vector3 bulletOffset = new Vector3(0f, 0.9f, 0f);
    float NextFire;


    bool upButton;
    bool downButton;
    bool leftButton;
    bool rightButton;
    bool fireButton;

    Vector3 originalPosition;
    Vector3 desiredPosition;
    Vector3 desiredRotation;

    void MoveBody()
    {
        if (SnakeBody.Count > 0)
        {
            // Runs from tail to head so each segment copies its neighbour's old position before
            // that neighbour moves; run forward, all segments would end up sharing one position.
            // Example: with the head at x 2 and segments at x 1 and 0, moving right leaves the
            // segments at x 2 and 1 and the head at x 3.
            for (int i = SnakeBody.Count - 1; i > 0; i--)
            {
                SnakeBody[i].transform.position = SnakeBody[i - 1].transform.position;
            }
            SnakeBody[0].transform.position = this.transform.position;
        }
    }

    public void KillHead()
    {
        alive = false;
        // GameOver stops enemy actions and spawns and shows the restart button before the head is
        // removed.
        gm.GetComponent<GameController>().GameOver();
        Destroy(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        gm = GameObject.Find("GameController");
    }

    // Update is called once per frame
    void Update()
    {
        if (alive)
        {
            // GetKeyDown is true only on the frame a key is pressed, so each press moves one cell
            // and holding a key does nothing more.
            if (Input.GetKeyDown("w") || Input.GetKeyDown(KeyCode.UpArrow))
            {
                upButton = true;
            }
            if (Input.GetKeyDown("s") || Input.GetKeyDown(KeyCode.DownArrow))
            {
                downButton = true;
            }
            if (Input.GetKeyDown("a") || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                leftButton = true;
            }
            if (Input.GetKeyDown("d") || Input.GetKeyDown(KeyCode.RightArrow))
            {
                rightButton = true;
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                fireButton = true;
            }

            if (upButton || downButton || leftButton || rightButton)
            {
                originalPosition = transform.position;
                // If several keys arrive in one frame, up wins, then down, left and right.
                if (upButton)
                {
                    desiredPosition = transform.position + new Vector3(0, 0, 1);
                    desiredRotation = new Vector3(0, 270, 0);
                    facingDirection = new Vector3(0, 0, 1);
                }
                else if (downButton)
                {
                    desiredPosition = transform.position + new Vector3(0, 0, -1);
                    desiredRotation = new Vector3(0, 90, 0);
                    facingDirection = new Vector3(0, 0, -1);
                }
                else if (leftButton)
                {
                    desiredPosition = transform.position + new Vector3(-1, 0, 0);
                    desiredRotation = new Vector3(0, 180, 0);
                    facingDirection = new Vector3(-1, 0, 0);
                }
                else if (rightButton)
                {
                    desiredPosition = transform.position + new Vector3(1, 0, 0);
                    desiredRotation = new Vector3(0, 0, 0);
                    facingDirection = new Vector3(1, 0, 0);
                }
                // The head turns even when the move is then blocked, so a blocked press still aims
                // the next shot.
                transform.eulerAngles = desiredRotation;

                Collider[] presentDesiredPosition = Physics.OverlapSphere(desiredPosition, 0.4f);
                // A wall, head or body in the target cell blocks the move and stops the scan.
                bool canMove = true;
                bool pelletCollected = false;
                bool headOnEnemyBullet = false;


                for (int i = 0; i < presentDesiredPosition.Length; i++)
                {
                    if (presentDesiredPosition[i].gameObject.tag == "Wall" || presentDesiredPosition[i].gameObject.tag == "Head" || presentDesiredPosition[i].gameObject.tag == "Body")
                    {
                        canMove = false;
                        break;
                    }

                    if (presentDesiredPosition[i].gameObject.tag == "Pellet")
                    {
                        Destroy(presentDesiredPosition[i].gameObject);
                        pelletCollected = true;
                    }
                }

                if (canMove)
                {
                    if (headOnEnemyBullet)
                    {
                        KillHead();
                    }

                    if (pelletCollected)
                    {
                        // The new segment fills the head's old cell and the rest stay put, so the
                        // snake grows by one; every segment is then restored to full health.
                        GameObject newSnakeBodyPart = Instantiate(bodyPrefab, originalPosition, new Quaternion(0, 0, 0, 0));
                        SnakeBody.Insert(0, newSnakeBodyPart);
                        foreach (GameObject bodyPart in SnakeBody)
                        {
                            bodyPart.gameObject.GetComponent<BodyDamage>().heal();
                        }
                    }
                    else
                    {
                        MoveBody();
                    }
                    // The head moves last, after the body has taken its old positions.
                    transform.position = desiredPosition;
                }
            }

            if (fireButton)
            {
                // NextFire starts at 0, so the first shot is free; after that, shots are at least
                // fireRate seconds apart.
                if (Time.time > NextFire)
                {
                    GameObject bullet = Instantiate(bulletPrefab, transform.position, new Quaternion(0, 0, 0, 0));
                    if (facingDirection.x == 1) //Right
                    {
                        bullet.transform.eulerAngles = new Vector3(0, 0, 90);
                        bullet.transform.position = bullet.transform.position + new Vector3(0.88f, -0.1f, 0);
                    }
                    else if (facingDirection.x == -1) //Left
                    {
                        bullet.transform.eulerAngles = new Vector3(0, 0, 90);
                        bullet.transform.position = bullet.transform.position + new Vector3(-0.88f, -0.1f, 0);
                    }
                    else if (facingDirection.z == 1) //Up
                    {
                        bullet.transform.eulerAngles = new Vector3(90, 0, 0);
                        bullet.transform.position = bullet.transform.position + new Vector3(0, -0.1f, 0.88f);
                    }
                    else if (facingDirection.z == -1) //Down
                    {
                        bullet.transform.eulerAngles = new Vector3(90, 0, 0);
                        bullet.transform.position = bullet.transform.position + new Vector3(0, -0.1f, -0.88f);
                    }

                    bullet.GetComponent<PlayerBulletTravel>().bulletDir = facingDirection;

                    NextFire = Time.time + fireRate;
                }
            }


            // A box with 0.45 half-extents covers just under one cell around the head.
            Collider[] presentInterior = Physics.OverlapBox(transform.position, new Vector3(0.45f, 0.45f, 0.45f));

            foreach (Collider obj in presentInterior)
            {
                if (obj.gameObject.tag == "Enemy")
                {
                    Debug.Log("Head collided with enemy");
                    KillHead();
                }
            }

            int snakeLength = SnakeBody.Count;
            // The first segment flagged for destruction is cut off along with everything behind
            // it. RemoveAt(i) shifts the tail forward, so index i is reused on each pass. Example:
            // with four segments and index 1 flagged, three are removed and only segment 0
            // remains.
            for (int i = 0; i < snakeLength; i++)
            {
                if (SnakeBody[i].gameObject.GetComponent<BodyDamage>().shouldBeDestroyed == true)
                {
                    for (int k = i; k < snakeLength; k++)
                    {
                        Destroy(SnakeBody[i].gameObject);
                        SnakeBody.RemoveAt(i);
                        
                    }
                    break;
                }
            }    

            // Latched inputs are cleared so a press acts only in the frame it was read.
            upButton = false;
            downButton = false;
            leftButton = false;
            rightButton = false;
            fireButton = false;
        }
    }
}
