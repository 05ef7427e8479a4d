using UnityEngine;

public class MobSpawner : MonoBehaviour
{
    // Allows for a selection of prefabs to be spawned.
    public GameObject[] possibleSpawns;

    // The randomness of the time between the two spawns.
    public float maxCooldown;
    float currentCooldown;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // If the current cooldown period is over, spawn a fresh set
        // of enemies, otherwise keep Cooling down.
        if (currentCooldown <= 0)
        {
            // The interval is always maxCooldown. The first set spawns on the first frame because
            // currentCooldown starts at zero.
            currentCooldown = maxCooldown;
            SpawnRandomSet();
        }
        else
        {
            currentCooldown -= Time.deltaTime;
        }
    }

    // This method picks a random possible spawn from the inspector and
    // selects a slightly varied y position too.
    public void SpawnRandomSet()
    {
        // The int Random.Range excludes its max, so the index stays in bounds, but an empty array
        // throws. The y offset is a whole number from -1 to 4, and z is always 0.
        Instantiate(possibleSpawns[Random.Range(0, possibleSpawns.Length)],
                new Vector3(transform.position.x, transform.position.y + Random.Range(-1, 5)), Quaternion.identity);
    }
}
