/*
 * Moves an enemy shot in a straight line each frame and checks a 0.3-unit sphere around it: a wall
 * ends the shot, a body segment takes one hit, and the head is killed.
 */
using UnityEngine;

public class EnemyBulletTravel : MonoBehaviour
{
    public float bulletSpeed;
    public Vector3 bulletDir;
    public GameObject puff;

    // Update is called once per frame
    void Update()
    {
        // Scaling by Time.deltaTime makes bulletSpeed a rate in units per second, so travel does
        // not depend on frame rate.
        transform.position += bulletDir * bulletSpeed * Time.deltaTime;

        Collider[] vicinity = Physics.OverlapSphere(transform.position, 0.3f);


        for (int i = 0; i < vicinity.Length; i++)
        {
            // Colliders are judged in the order OverlapSphere returns them, and a wall hit leaves
            // no puff.
            if (vicinity[i].gameObject.tag == "Wall")
            {
                Destroy(gameObject);
                break;
            }

            // The bullet stops at the first thing it touches, so one shot damages at most one segment.
            if (vicinity[i].gameObject.tag == "Body")
            {
                Instantiate(puff, transform.position, new Quaternion(0, 0, 0, 0));
                vicinity[i].gameObject.GetComponent<BodyDamage>().takeDamage();
                Destroy(gameObject);
                break;
            }

            if (vicinity[i].gameObject.tag == "Head")
            {
                Instantiate(puff, transform.position, new Quaternion(0, 0, 0, 0));
                vicinity[i].gameObject.GetComponent<PlayerController>().KillHead();
                Destroy(gameObject);
                break;
            }
        }
    }
}
