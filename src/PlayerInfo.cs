/*
 * Copies the inspector playerID onto the PlayerHealth, PlayerShooting and PlayerMovement
 * components on the same object, which use it to pick inputs and UI.
 */
using UnityEngine;

//purely for easier programming, player -> playerid -> playerinfo
public class PlayerInfo : MonoBehaviour
{
    public int playerID;
    private PlayerShooting playerShooting;
    private PlayerMovement playerMovement;
    private PlayerHealth playerHealth;

    void Start()
    {
        playerShooting = GetComponent<PlayerShooting>();
        playerMovement = GetComponent<PlayerMovement>();
        playerHealth = GetComponent<PlayerHealth>();

        playerHealth.playerID = playerID;
        playerShooting.playerID = playerID;
        playerMovement.playerID = playerID;
    }
}
