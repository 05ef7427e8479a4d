using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drifts at a fixed x speed with a vertical sway, and fires on a timer.
/// </summary>
public class BasicEnemy : MonoBehaviour
{
    public Transform bulletPivot;

    public int health;
    public int damage;
    public float speed;

    // Determines how far back and forth the enemy will sway.
    public float maxUpwards;

    float currentCooldown;
    public float maxCooldown;

    public GameObject bullet;
    public GameObject explosion;
    public AudioClip clip;

    Rigidbody rb;
    float y;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // If the current cooldown time between shots is over, shoot. Otherwise
        // continue cooling down.
        if (currentCooldown <= 0)
        {
            // currentCooldown starts at zero, so the first shot fires on the first frame.
            Shoot();
            currentCooldown = maxCooldown;
        }
        else
        {
            currentCooldown -= Time.deltaTime;
        }
    }

    private void FixedUpdate()
    {
        // Linearly travels and sways back and back horizontally.
        y = Mathf.PingPong(Time.time * 4, maxUpwards * 2);
        // PingPong runs over 0..2×maxUpwards and is then shifted down, giving a vertical velocity
        // between -maxUpwards and +maxUpwards. With maxUpwards 2, one full cycle lasts 2 seconds.
        rb.velocity = new Vector3(speed, y - maxUpwards, 0);
    }

    // Used to handle the dealing and taking of damage.
    public void TakeDamage(int amount)
    {
        health -= amount;

        // Plays an explosion sound clip, spawns an explosion and deletes the enemy.
        if (health <= 0)
        {
            AudioSource.PlayClipAtPoint(clip, transform.position);
            var explosionParticles = Instantiate(explosion, transform.position, transform.rotation);
            // The explosion object is removed 0.25 seconds after it spawns.
            Destroy(explosionParticles, 0.25f);
            Destroy(gameObject);
        }
    }

    // Used to spawn the opponents bullters
    public void Shoot()
    {
        // The bullet spawns unrotated, so its direction comes from the bullet's own movement along
        // its local right.
        Instantiate(bullet, bulletPivot.position, Quaternion.identity);
    }


    private void OnCollisionEnter(Collision collision)
    {
        // Deletes the enemy and inflicts damage on the player when the enemy
        // collides with the player.
        if (collision.collider.tag == "Player")
        {
            // Player-tagged objects must carry PlayerHealth.
            collision.gameObject.GetComponent<PlayerHealth>().ModifyHealth(-damage, false);
            var explosionParticles = Instantiate(explosion, transform.position, transform.rotation);
            Destroy(explosionParticles, 0.25f);
            Destroy(gameObject);
        }
    }
}
