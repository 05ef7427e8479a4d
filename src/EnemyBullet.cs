using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    Rigidbody rb;
    public int damage;
    public float speed;

    // Start is called before the first frame update
    void Start()
    {
        // The bullet removes itself after 5 seconds even if it hits nothing.
        Destroy(gameObject, 5f);
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // Inflicts damage and is destroyed when triggering the player.
        // Destroyed when triggering the wall.
        if(other.tag == "Player")
        {
            other.gameObject.GetComponent<PlayerHealth>().ModifyHealth(-damage, false);
            Destroy(gameObject);
        }
        if(other.tag == "Walls")
        {
            // A wall does not stop the bullet at once; it keeps flying for 0.5 seconds first.
            Destroy(gameObject, 0.5f);
        }
    }

    private void FixedUpdate()
    {
        // Velocity is set again every physics step along the local right axis, so the spawn
        // rotation fixes the heading.
        rb.velocity = transform.TransformDirection(Vector3.right * speed);
    }
}
