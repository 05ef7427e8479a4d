using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


//main player health script
public class PlayerHealth : MonoBehaviour
{
    public AudioClip expSound; //explosion sound effect

    public int maxHealth; //maxhealth max value
    private int health; //current health value
    public GameObject healthBar; //health bar for that specific player

    public int playerID; //player1 = 0, player2 = 1, playerid this determines which healthbar should be referenced from InputManager

    public Sprite defaultFace; //default face on UI character, when player is healthy
    public Sprite damagedFace; //damaged face on UI character, when the player just got attacked
    public Sprite lowFace; //low health face on UI character, when player their health is at a low state
    public Image charFace; //the actual image

    public GameObject explosion; //a two explosion gameobject spawn that explodes when the player dies

    private bool isDead; //is player dead and not useable
    private Coroutine redFade; //the running red health transition, so a new hit can stop it
    
    /// <summary>
    /// INPUTMANAGER must already be set, so InputManager.Start has to run before this.
    /// </summary>
    void Start()
    {
        health = maxHealth; //set the health to the maximum health

        //set healthbar depending on playerID
        if (playerID == 0)
            healthBar = InputManager.INPUTMANAGER.player1HealthBar;
        else
            healthBar = InputManager.INPUTMANAGER.player2HealthBar;
    }
    
    /// <summary>
    /// A negative amount shakes the camera unless noShake is true. Health is clamped after the bar
    /// update, so the bar can briefly show above full.
    /// </summary>
    public void ModifyHealth(int amount, bool noShake = false) //main method to modify health, can be negative or possitive health number, noShake determines if it could shake camera or not
    {
        if(amount < 0 && noShake == false) //if the number was negative, and the noShake bool is false, shake the camera
            CameraShake.Shake(0.1f, 0.1f);
        health += amount; //add health
        UpdateHealthBar(); //update healthbar

        if(health >= maxHealth) //if health is above max, set the health to max
        {
            health = maxHealth;
        }

        // isDead stops repeated hits during the half-second destroy delay from spawning more
        // explosions.
        if(health <= 0 && isDead == false) //if health is 0, destroy any useable 'parts' and spawn explosions and destroy gameobject
        {
            //destroy headshot
            isDead = true;
            health = 0;
            Destroy(charFace);


            AudioSource.PlayClipAtPoint(expSound, transform.position);
            GameObject exp = Instantiate(explosion, new Vector3(transform.position.x + Random.Range(-0.5f, 0.5f), transform.position.y + Random.Range(-0.5f, 0.5f), -0.15f), Quaternion.identity); //spawn the explosions and destroy it
            GameObject exp_2 = Instantiate(explosion, new Vector3(transform.position.x + Random.Range(-0.5f, 0.5f), transform.position.y + Random.Range(-0.5f, 0.5f), -0.15f), Quaternion.identity);
            Destroy(exp, 0.25f);
            Destroy(exp_2, 0.25f);
            Destroy(gameObject, 0.5f);
            // Movement and shooting are turned off so the ship can no longer act during that
            // delay.
            gameObject.GetComponent<PlayerMovement>().enabled = false;
            gameObject.GetComponent<PlayerShooting>().enabled = false;


        }
    }

    /// <summary>
    /// The front bar, the fourth Image found under the bar, jumps straight to the new value while
    /// the red bar, the third, follows behind.
    /// </summary>
    public void UpdateHealthBar() //update the healthbar, and make the red health down and the colored healthbar transition overtime
    {
        if(healthBar != null)
        {
            if (redFade != null)
                StopCoroutine(redFade);
            // For example 70 of 100 health gives a fill of 0.7.
            float healthPercent = (float)health / maxHealth;

            var healths = healthBar.GetComponentsInChildren<Image>();
            healths[3].fillAmount = healthPercent;
            
            redFade = StartCoroutine(LowerRedHealth(healths[2], healthPercent));
        }
    }

    /// <summary>
    /// The loop takes about ten frames to fade from the start fill to targetFill, after a 0.1 second
    /// wait.
    /// </summary>
    public IEnumerator LowerRedHealth(Image img, float targetFill) //make the red health transition
    {
        if (charFace != null)
            charFace.sprite = damagedFace; //set damaged face incase player is still alive (Update is in the case the player died)
        yield return new WaitForSeconds(0.1f); 
       
        float start = img.fillAmount;
        for(float i = 0; i < 1; i += 0.1f)
        {
            img.fillAmount = Mathf.Lerp(start, targetFill, i);
            yield return new WaitForEndOfFrame();
        }
        img.fillAmount = targetFill;
        // The low face shows at 30 health or less, whatever maxHealth is.
        if (health <= 30)
        {
            if (charFace != null)
                charFace.sprite = lowFace;
        } else
        {
            charFace.sprite = defaultFace;
        }
    }
}
