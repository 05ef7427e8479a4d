using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boss that slows to a stop, charges for 1 second, fires a beam for 3 seconds, then resumes and
/// repeats.
/// </summary>
public class MobLaser : MonoBehaviour
{
    // Used to move the entire sine wave movement of the enemy
    Rigidbody rb;
    float y;

    // The max horizontal speed of the enemy.
    public float speed;
    // The max height that the enemy sways up and down to.
    public float maxUpwards;
    
    // Set once the enemy has reached the laser threshold.
    bool loweringSpeed = false;

    public GameObject laserBuildup;
    public GameObject laser;

    // Actual laser column.
    public GameObject col;

    bool finishedFirstShot;
    public int health;

    // Mob specific y speed changes to allow for randomisation between
    // bosses.
    float speedMultiplier = 1f;
    float xMultiplier = 1f;
    float time = 0.1f;

    // How often the boss charges up and shoots its laser.
    public float cooldown;
    float currentCooldown;
    // The running cooldown sequence, so the next one can stop it.
    Coroutine laserCycle;

    public GameObject explosion;
    public AudioClip clip;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (speedMultiplier <= 0)
        {
            // xMultiplier is never set back to 1. After the first stop the boss keeps only its
            // vertical sway.
            xMultiplier = 0;
        }

        // The cycle repeats only after the first beam ends. currentCooldown starts at zero, so the
        // next cycle begins right away, and the cooldown then counts from each cycle's start,
        // including its roughly 6 second sequence.
        if (finishedFirstShot)
        {
            // Lowers the speed of the mob and charges up the laser beam.
            if (currentCooldown <= 0)
            {
                currentCooldown = cooldown;
                if (laserCycle != null)
                    StopCoroutine(laserCycle);
                laserCycle = StartCoroutine(LowerSpeed());
            }
            // Countsdown before recharging the laser and slowing down
            // for being in front of the player again.
            else
            {
                currentCooldown -= Time.deltaTime;
            }
        }

    }

    private void FixedUpdate()
    {
        // Sway up and down.
        y = Mathf.PingPong(Time.time * 4, maxUpwards * 2);
        // speedMultiplier scales both axes, so the sway also stops at zero.
        rb.velocity = new Vector3(speed * xMultiplier, y - maxUpwards, 0) * speedMultiplier;
    }

    // Deletes the mob once its health reaches zero with
    // some flashy explosions and an audio clip too.
    public void TakeDamage(int amount)
    {
        health -= amount;

        if (health <= 0)
        {
            var explosionParticles = Instantiate(explosion, transform.position, Quaternion.identity);
            Destroy(explosionParticles, 0.25f);

            AudioSource.PlayClipAtPoint(clip, transform.position);
            Destroy(gameObject);
        }
    }

    // When this object reaches the trigger of the "LaserThreshold" object
    // it slows down and charges the laser beam above it.
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "LaserThreshold" && loweringSpeed == false)
        {
            // loweringSpeed is never cleared, so the threshold starts a slowdown only once.
            loweringSpeed = true;
            StartCoroutine(LowerSpeed());
        }
    }

    // Lowers the boss speed and sets up the laser 
    // for charge and firing.
    IEnumerator LowerSpeed()
    {
        // Lowers the speed over a very small interval.
        for (float i = 1f; i > 0; i -= 0.05f)
        {
            // About 20 steps of `time` seconds each. That is about 2 seconds at first, and 2–4
            // seconds once `time` is re-rolled to 0.1–0.2.
            speedMultiplier = i;
            yield return new WaitForSeconds(time);
        }

        // Forces an exact zero, since the float loop can end slightly above it.
        speedMultiplier = 0;
        ChargeLaser();

        yield return new WaitForSeconds(1f);

        ShootLaser();

        yield return new WaitForSeconds(3f);

        EndLaser();

    }

    // Builds up the laser pre-fire above the boss.
    public void ChargeLaser()
    {
        laserBuildup.SetActive(true);
    }
    // Shoots the lasers.
    public void ShootLaser()
    {
        col.SetActive(true);
        laser.SetActive(true);
    }

    // Deletes the beam effect, as well as the damageable province of the laser.
    public void EndLaser()
    {
        col.SetActive(false);
        laserBuildup.SetActive(false);
        laser.SetActive(false);

        // Picks a new speed for both y and x.
        speedMultiplier = 1f;
        // The float overload can return both ends of the range. The int overload for maxUpwards
        // gives 2, 3 or 4.
        time = Random.Range(0.1f, 0.2f);
        maxUpwards = Random.Range(2, 5);

        finishedFirstShot = true;
    }
}
