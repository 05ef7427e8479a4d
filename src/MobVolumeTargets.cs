using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Keeps the objects with PlayerHealth that are inside this trigger, for other scripts to damage.
/// </summary>
public class MobVolumeTargets : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_attackList = new List<GameObject>();

    // This property is used to expose the attack list for damage via an enemy
    // class of your choosing.
    public List<GameObject> TargetList 
    {
        // Returns the live list rather than a copy, so callers see later adds and removals.
        get => m_attackList;  
    }

    // Updates the list at a very granualar point.
    private void FixedUpdate()
    {
        // Each frame checks the objects in the target list and removes
        // any objects returning null... this allows for the logic to handle
        // players leaving a collider triggered by them before being damaged
        // by it.
        for(int i = 0; i < m_attackList.Count; i++)
        {
            // Destroyed GameObjects compare equal to null. i-- re-checks the element that shifted
            // into this slot.
            if(m_attackList[i] == null)
            {
                m_attackList.RemoveAt(i);
                i--;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // If entering object has a playerHealth script attached and 
        // is not already in the list, it gets added. This property is traditional
        // with the PlayerHealth script so replacing this script with
        // a valid "PlayerHealth" script is enough to ensure compatibility.
        if (other.gameObject.GetComponent<PlayerHealth>() != null)
        {
            // Prevents duplicates when several colliders of one object enter.
            if (!m_attackList.Contains(other.gameObject))
            {
                m_attackList.Add(other.gameObject);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // If possible, removes objects that have a "PlayerHealth" script
        // on them to attempt to limit damage for players that are no longer
        // in the attack window... it is possible there is a single frame of
        // lag here.
        if (other.gameObject.GetComponent<PlayerHealth>() != null)
        {
            // Removing an object that is not in the list does nothing.
            m_attackList.Remove(other.gameObject);
        }
    }

    // Resets the array of objects. There are no programmatic calls to this method
    // but it is easy to use if required.
    public void ResetList()
    {
        m_attackList.Clear();
    }

    // Ensures all players are removed as players die or levels complete per-se
    // will automatically disable and destroy the boss.
    private void OnDisable()
    {
        // After re-enabling, the list starts empty.
        m_attackList.Clear();

    }
}
