using UnityEngine;
using UnityEngine.UI;

//Not too much to see here, makes the player have a disease
//Starts a timer, if the other player presses the button in time, will transport to cured 'heaven', else
//They will carry disease and gets 'penalized'
public class PlayerDisease : MonoBehaviour
{
    public bool hasDisease; //bool to check if player has disease
    public PlayerDisease otherPlayer; //the other player

    public float maxTimer; //maximum times for the cure countdown
    private float currentTimer; //the current time for the cure countdown

    public string inputName; //inputname for player inputs

    public GameObject diseaseSmall; //small icon showing player has disease
    public GameObject diseaseBig; //big icon showing player has disease, warning they can transmit
    public GameObject readyToTransmit; //icon shows the player if they can transmit

    public bool canShoot = true; //is the player able to shoot or not

    /// <summary>
    /// The countdown starts full; maxTimer must be set above zero or it runs out in the first frame
    /// of illness.
    /// </summary>
    void Start() 
    {
        currentTimer = maxTimer; //set the current time to the max time
    }

    /// <summary>
    /// Until the timer runs out, reload calls Penalty; after that shooting stops and reload hands
    /// the illness on.
    /// </summary>
    void Update() 
    {
        if (hasDisease == true) //if the player has the disease, start the countdown
        {
            currentTimer -= Time.deltaTime; //medium inaccurate way of timers, but good enough for our usage
            if(currentTimer <= 0) //if the timer is at 0, the player is now carrying the disease and can transmit to the other player
            {
                canShoot = false; //disable shooting ability
                diseaseSmall.SetActive(false); //Update UI
                readyToTransmit.SetActive(true); //update UI
                // GetButtonDown is true only on the press frame, so holding the button hands it on
                // once.
                if(Input.GetButtonDown(inputName)) //if the player pressed the reload button
                {
                    Transmit();
                }
            } else //else just update the UI and check if the player presses the reload button to do the penalty
            {
                diseaseSmall.SetActive(true);
                if (Input.GetButtonDown(inputName)) //if the player pressed the reload button
                {
                    Penalty();
                }
            }
        }
    }

    /// <summary>
    /// Handing on does nothing if the other player is gone, so the last player alive keeps the
    /// illness and cannot shoot.
    /// </summary>
    public void Transmit() //if player can transmit
    {
        if(otherPlayer != null) //if the other player exists
        {
            currentTimer = maxTimer; //reset the timer back the the maximum value
            readyToTransmit.SetActive(false); //update UI
            diseaseBig.SetActive(false); //update UI
            diseaseSmall.SetActive(false); //update UI
            hasDisease = false; //player is now disease free
            otherPlayer.hasDisease = true; //transmit to other player
            // The receiver gains 10 health, clamped to its maxHealth.
            otherPlayer.gameObject.GetComponent<PlayerHealth>().ModifyHealth(10); //Gives the other player +10% health because they were/are carrying the disease
            canShoot = true; //enable shooting
        }
    }

    public void Penalty() //do this penalty if the player didnt heal in time
    {

    }
}
