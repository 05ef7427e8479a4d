/*
 * Logs player 1's horizontal axis every frame, plus a line for each fire, reload or switch button
 * held by either player, to check the input names.
 */
using UnityEngine;

public class InputTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log("P1 Hor: " + Input.GetAxis("P1Horizontal"));
        // GetButton stays true while held, so holding a button logs every frame.
        if (Input.GetButton("P1Fire"))
            Debug.Log("Player 1 Fired");

        if (Input.GetButton("P2Fire"))
            Debug.Log("Player 2 Fired");

        if (Input.GetButton("P1Reload"))
            Debug.Log("Player 1 Reloaded");

        if (Input.GetButton("P2Reload"))
            Debug.Log("Player 2 Reloaded");

        if (Input.GetButton("P1Switch"))
            Debug.Log("Player 1 Switched");

        if (Input.GetButton("P2Switch"))
            Debug.Log("Player 2 Switched");
    }
}
