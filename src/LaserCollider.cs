using UnityEngine;
using UnityEngine.UI;

public class LaserCollider : MonoBehaviour
{
    // Damages the player as long as the player is in the column
    // of the boss laser.
    private void OnTriggerStay(Collider other)
    {
        if(other.tag == "Player")
        {
            // OnTriggerStay runs every physics step, so this costs 1 health per step while inside.
            // It passes true, unlike the one-off hits.
            other.gameObject.GetComponent<PlayerHealth>().ModifyHealth(-1, true);
        }
    }
}
