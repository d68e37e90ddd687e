/*
 * Tracks hits on one snake body segment, shows the matching material from bodyMats, and raises
 * shouldBeDestroyed once hits reach bodyMaxHits so the owning snake can remove the segment.
 */
using UnityEngine;

public class BodyDamage : MonoBehaviour
{
    public Material[] bodyMats;
    public bool shouldBeDestroyed;

    private int bodyDamage;
    public int bodyMaxHits = 3;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Renderer>().material = bodyMats[bodyDamage];
    }

    public void heal()
    {
        bodyDamage = 0;
        GetComponent<Renderer>().material = bodyMats[bodyDamage];
    }

    public void takeDamage()
    {
        bodyDamage = bodyDamage + 1;
        Debug.Log("Current Damage: " + bodyDamage);
        // With bodyMaxHits 3, hits one and two show bodyMats[1] and bodyMats[2], and the third
        // flags removal instead of changing material.
        if (bodyDamage >= bodyMaxHits)
        {
            shouldBeDestroyed = true;
        }
        else
        {
            GetComponent<Renderer>().material = bodyMats[bodyDamage];
        }
    }
}
