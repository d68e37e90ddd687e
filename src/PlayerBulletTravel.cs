/*
 * Moves a player shot each frame and resolves the first tagged collider within 0.3 units. Walls
 * and the head just end the shot, an enemy bullet is cancelled along with it, an enemy is killed
 * for points, and the snake's own body segment takes a hit.
 */
using UnityEngine;

public class PlayerBulletTravel : MonoBehaviour
{
    public float bulletSpeed;
    public Vector3 bulletDir;
    public GameObject puff;

    // Update is called once per frame
    void Update()
    {
        transform.position += bulletDir * bulletSpeed * Time.deltaTime;

        Collider[] vicinity = Physics.OverlapSphere(transform.position, 0.3f);

        
        for (int i = 0; i < vicinity.Length; i++)
        {
            if (vicinity[i].gameObject.tag == "Wall")
            {
                Destroy(gameObject);
                break;
            }

            // Both shots are destroyed, so the player can shoot down incoming fire.
            if (vicinity[i].gameObject.tag == "EnemyBullet")
            {
                Instantiate(puff, transform.position, new Quaternion(0, 0, 0, 0));
                Destroy(vicinity[i].gameObject);
                Destroy(gameObject);
                break;
            }

            if (vicinity[i].gameObject.tag == "Enemy")
            {
                Instantiate(puff, transform.position, new Quaternion(0, 0, 0, 0));
                vicinity[i].gameObject.GetComponent<EnemyController>().killEnemy();
                // The score grows with snake length: 10 times the segment count plus one for the
                // head, so a head with two segments earns 30 per kill.
                GameObject gm = GameObject.Find("GameController");
                GameObject targetPlayer = GameObject.Find("Head(Clone)");
                // A kill after the head is gone scores nothing.
                if (targetPlayer != null)
                {
                    gm.GetComponent<GameController>().addToScore(10 * (targetPlayer.GetComponent<PlayerController>().SnakeBody.Count+1));
                }
                Destroy(gameObject);
                break;
            }

            if (vicinity[i].gameObject.tag == "Body")
            {
                Instantiate(puff, transform.position, new Quaternion(0, 0, 0, 0));
                vicinity[i].gameObject.GetComponent<BodyDamage>().takeDamage();
                Destroy(gameObject);
                break;
            }

            if (vicinity[i].gameObject.tag == "Head")
            {
                // The head takes no damage from its own shots; the bullet only disappears.
                Destroy(gameObject);
                break;
            }
        }
    }
}
