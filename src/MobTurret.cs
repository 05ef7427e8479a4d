using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Chases a randomly chosen player, then fires single shots or volleys while it is to that player's
/// right.
/// </summary>
public class MobTurret : MonoBehaviour
{
    // The main bullet prefab that the turret will infinitely shoot.
    [SerializeField]
    private GameObject bulletPrefab;

    // The amount of bullets this turret shoots per fire.
    // Overwritten in the inspector.
    [SerializeField]
    private int bulletsPerShot = 1;

    // The seconds between shots within the bulletsPerShot value.
    // Probably doesn't matter if bulletsPerShot is 1.
    [SerializeField]
    private float shotDelay = 0.2f;

    [SerializeField]
    private float bulletSpeed = 5f;

    // The damage that bulletPrefab does upon colliding with the player.
    [SerializeField]
    private int bulletDamage = 5;

    // The seconds between firing each individual shot.
    // This means that if you have bulletsPerShot set to 4 and the
    // attackCooldown at 3 seconds that you will fire four bullets at the player
    // at the rate of shotDelay and then wait 3 seconds until the next four.
    [SerializeField]
    private float attackCooldown = 3f;

    [SerializeField]
    private bool lockOnTurret = false;

    // Used to move the turret.
    Rigidbody rb;

    public int health;

    public Transform pivot;

    public float speed;

    float attackTimer;

    GameObject bulletTarget;

    GameObject player1;
    GameObject player2;

    public AudioClip clip;
    public GameObject explosion;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // The target is picked once. If that player object is destroyed, the reference reads as
        // null and the turret stops aiming and drives left. There must be at least one player.
        bulletTarget = GetAPlayer();
    }

    // Constantly checks if the current target is null, and then only aims and shoots once
    // the turret has finished positioning itself behind the player so you can anticipate the
    // shots coming.
    void Update()
    {
        if (bulletTarget != null)
        {
            // The turret aims and counts toward a shot only while it is right of the target. The
            // timer pauses instead of resetting.
            if (transform.position.x > bulletTarget.transform.position.x)
            {
                transform.LookAt(bulletTarget.transform);
                attackTimer += Time.deltaTime;

                // With attackCooldown 3, a volley starts just after 3 seconds of counted time.
                if (attackTimer > attackCooldown)
                {
                    DelegateShot();
                    attackTimer = 0;
                }
            }
        }
    }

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

    // Causes the sprite to move until it is directly behind the player so they can never
    // escape the wrath of the hungry turret.
    private void FixedUpdate()
    {
        if (bulletTarget != null)
        {
            // More than 3 units right of the target, the velocity is speed along x; otherwise it
            // is -5×speed. For example, speed 2 gives +2 or -10.
            if (transform.position.x - 3f > bulletTarget.transform.position.x)
            {
                rb.velocity = Vector3.right * speed;
            }
            else
            {
                rb.velocity = Vector3.right * speed * -5;
            }
        }
        else
        {
            rb.velocity = Vector3.right * speed * -5;
        }
    }


    // Delegates the decision to shoot multiple bullets within
    // a series of shots, or if the turret only fires one projectile
    // at a time.
    private void DelegateShot()
    {
        if (bulletsPerShot > 1)
        {
            // A bulletsPerShot of 0 or less still falls through to a single shot. With 4 bullets
            // and a 0.2 second delay, the first and last shots are 0.6 seconds apart.
            StartCoroutine(MultiShot(bulletsPerShot));
        }
        else
        {
            Shoot();
        }
    }

    // Creates a coroutine which checks how many shots need to be fired
    // in a row, then calls shoot with a delay... that's about it.
    IEnumerator MultiShot(int _bulletsPerShot)
    {
        int remainingShots = _bulletsPerShot;
        while (remainingShots > 0)
        {
            Shoot();
            remainingShots--;
            yield return new WaitForSeconds(shotDelay);
        }
    }

    // Spawns a new bullet instance each time it is called.
    private void Shoot()
    {
        // The pivot's x Euler angle (0–360), which LookAt sets, becomes the bullet's z rotation.
        // That heading matters for bullets that travel along their local right.
        Instantiate(
            bulletPrefab,
            pivot.position,
            Quaternion.Euler(0, 0, pivot.eulerAngles.x)
            );
    }

    // Picks a random active player as the turret's target.
    GameObject GetAPlayer()
    {
        List<GameObject> activePlayers = InputManager.INPUTMANAGER.players;
        // The int Random.Range excludes its max. An empty players list throws.
        return activePlayers[Random.Range(0, activePlayers.Count)].gameObject;
    }
}
