using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float bulletSpeed; //the objects movement speed
    public float deathTimer; //delete time for bullet
    public int damage; //damage that the bullet will take from
    public GameObject explosion; //an explosion effect

    public bool rampSpeed; //bool for bullet speeding up
    private Rigidbody rb;
    private float rampAmt; 

    /// <summary>
    /// The speed is applied once on spawn along world X only, and the bullet removes itself after
    /// deathTimer seconds.
    /// </summary>
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.velocity = new Vector3(bulletSpeed, 0, 0);
        Destroy(gameObject, deathTimer);
    }

    /// <summary>
    /// Ramping grows the added speed each frame, so the increase depends on frame rate: after 10
    /// frames it has added 0.01+0.02+...+0.1 = 0.55.
    /// </summary>
    void Update()
    {
        if(rampSpeed == true)
        {
            rampAmt += 0.01f;
            rb.velocity += new Vector3(rampAmt, 0, 0);
        }
    }

    /// <summary>
    /// Only objects tagged Enemy react; the receiver needs a TakeDamage method that takes an int.
    /// </summary>
    public void OnTriggerEnter(Collider other) 
    {
        //if gameobject is an enemy
        //go to the gameobject with enemy tag, take the method TakeDamage with the damage the bullet should be doing
        if (other.tag == "Enemy") 
        {
            other.gameObject.SendMessage("TakeDamage", damage);
            // The explosion is placed at z = -1 so it draws in front of the playfield.
            GameObject expl = Instantiate(explosion, new Vector3(this.transform.position.x, this.transform.position.y, -1), this.transform.rotation); //make explosion
            Destroy(expl, 0.5f); //destroy explosion
            Destroy(gameObject); //destroy bullet
        }
    }
}
