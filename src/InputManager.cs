/*
 * Sets up the match for one or two players and keeps a single scene-wide instance in the static
 * INPUTMANAGER field. Other player scripts read their input names, health bars and weapon displays
 * from that instance in their own Start, so it has to be set by then. In one-player mode the
 * second ship and its UI are destroyed and the first ship's PlayerDisease is turned off. Once both
 * ships are gone, Update shows the end screen and Pause loads scene 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InputManager : MonoBehaviour
{
    public GameObject player1;
    public GameObject player2;
    public GameObject endHolder;
    public string[] player1Inputs;
    public string[] player2Inputs;

    public GameObject player1WeaponObject;
    public GameObject player2WeaponObject;

    public RectTransform player1WeaponDisplay;
    public RectTransform player2WeaponDisplay;

    public GameObject player1Portrait;
    public GameObject player2Portrait;

    public GameObject player1HealthBar;
    public GameObject player2HealthBar;

    public List<GameObject> players = new List<GameObject>();

    public static InputManager INPUTMANAGER;
    public int playerCount;

    void Start()
    {
        if (INPUTMANAGER == null)
        {
            // Without a PlayerAmount instance, playerCount keeps its inspector value.
            if (PlayerAmount.PLAYERAMT != null)
                playerCount = PlayerAmount.PLAYERAMT.playerAmount;

            INPUTMANAGER = this;
            // Any count other than 1, including 0, takes the two-player branch.
            if (playerCount == 1)
            {
                players.Add(player1);
                player1.GetComponent<PlayerDisease>().enabled = false;
                Destroy(player2);
                Destroy(player2HealthBar.gameObject);
                Destroy(player2WeaponObject.gameObject);
                Destroy(player2Portrait);
            } else
            {
                // With two players both ships are added.
                players.Add(player1);
                players.Add(player2);
                players.TrimExcess();
            }
        }
        else
        {
            Destroy(this);
        }
    }

    void Update()
    {
        // Destroyed objects compare equal to null in Unity, so in single-player this becomes true
        // as soon as player1 dies, since player2 was destroyed at start.
        if (player1 == null && player2 == null)
        {
            endHolder.SetActive(true);
            if (Input.GetButtonDown("Pause"))
            {
                SceneManager.LoadScene(0);
            }
        }
    }
}
