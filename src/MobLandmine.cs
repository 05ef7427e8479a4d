using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MobLandmine : MonoBehaviour
{
    // When triggered the landmine gets triggered via its coroutine shortly after.
    // This is the damage it does after the trigger.
    [SerializeField]
    private int damage = 10;

    // When triggered it triggers a countdown which gives players a chance to
    // dodge the mine.
    [SerializeField]
    private float delay = 0.5f;

    // Set once the mine has been triggered.
    private bool triggered;


    // When the trigger of the mine is entered, it begins the landmine countdown.
    private void OnTriggerEnter(Collider other)
    {
        // triggered is never reset, so the mine fires only once. Any collider entering starts it,
        // not just players.
        if (!triggered)
        {
            triggered = true;
            StartCoroutine(LandmineCountdown());
        }
    }

    // This method is a coroutine which takes the list of players the mine is 
    // targeting, waits for a brief interval and damages all hit enemies.
    IEnumerator LandmineCountdown()
    {
        // The volume's own list is used, so players who leave during the delay are skipped.
        // MobVolumeTargets must be on this object.
        List<GameObject> targets = gameObject.GetComponent<MobVolumeTargets>().TargetList;

        yield return new WaitForSeconds(delay);

        // Only objects in the volume when the delay ends take damage.
        foreach(GameObject target in targets)
        {
            target.GetComponent<PlayerHealth>().ModifyHealth(-damage, false);
        }
    }
}
