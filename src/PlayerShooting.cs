using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* Small embaressing fact for me: guns are called bullet types
 * I was planning to do stuff a different way thats why gun is called bullettypes here.
*/

public class PlayerShooting : MonoBehaviour
{

    [Header("No need to set this ones")]
    public int playerID; //basic player ID, should gotten from PlayerInfo script
    public string[] inputNames; //the list of inputs, should gotten from playerinfo script

    [Header("The max ammo per weapon")]
    public int[] maxAmmo; //the max ammo each gun can have in the array format (first is ammo for 1st gun second is for 2nd gun and so forth)

    private int[] currentAmmo; //the ammo currently available to the player

    private int shootType; //which bullet is the player using at the moment zero index
    
    [Header("The types of bullets")]
    public GameObject[] bulletTypes; //the bullet types available
    [Header("The cooldown between shooting")]
    public float[] maxBulletCooldowns; //the bulltes in the maxCooldowns. 'shootType' can also reference this
    private float[] currentBulletCooldowns = new float[3]; //the current or 'decreasing' cooldown value, this array is always set to 3 so theres no out of index error

    [Header("Where bullets will come from")]
    public Transform bulletPivot; //where the bullet will spread from
    public Transform emitterPivot; //Where the shooting emitter will spread from, doesnt need to be this way, you could instantiate another gameobject so the bullet and emitter come from diff places

    [Header("The difference in between weapons UI")]
    public int diff; //the difference from 1 weapon UI to another weapon UI, needed for UI

    private PlayerDisease playerDis; //player diseased script reference
    private RectTransform weaponDisplay; //weapon display for mega-porgression (rocket progression)
    private Coroutine weaponSlide; //the running weapon UI slide, so a new switch can stop it
    
    public GameObject arms; //the left/right arms that the player has

    public GameObject shootEmitter1; //the shooting emitters
    public GameObject shootEmitter2;
    public GameObject shootEmitter3;

    public AudioClip[] shootSFX; //shooting sound effects

    
    void Start()
    {
        playerDis = gameObject.GetComponent<PlayerDisease>(); //get the diseased script on player
        // This shares the array rather than copying it, so changing currentAmmo also changes
        // maxAmmo.
        currentAmmo = maxAmmo; //set the currentammo to maximum ammo

        if (playerID == 0) //if the playerid is 0, settle to player1 weapondisplay and custom input
        {
            weaponDisplay = InputManager.INPUTMANAGER.player1WeaponDisplay;
            inputNames = InputManager.INPUTMANAGER.player1Inputs;
        } else
        {
            weaponDisplay = InputManager.INPUTMANAGER.player2WeaponDisplay;
            inputNames = InputManager.INPUTMANAGER.player2Inputs;
        }
        // The reload button is also the button that hands on the illness.
        playerDis.inputName = inputNames[3]; //the input to cure the disease
        // The display begins one diff step along, matching weapon 0.
        weaponDisplay.anchoredPosition = new Vector2(0, diff);
        //set up beginning ui progression
    }

    void Update()
    {
        
        ShootCooldowns(); //reduce the shoot time left

        // Holding fire shoots again each time the current gun's cooldown reaches zero.
        if (Input.GetButton(inputNames[2]) && playerDis.canShoot) //if the player is pressing the shoot button
        {
            switch(shootType) //each bullet type has their own reload, sfx, offsets, statistics
            {
                case 0: //standard bullet
                    // This exact zero check works because ShootCooldowns sets the value to 0 once
                    // it runs out.
                    if (currentBulletCooldowns[0] == 0) //if the bullet is not cooling down
                    {
                        AudioSource.PlayClipAtPoint(shootSFX[0], bulletPivot.position); //play sound effect
                        StartCoroutine(ArmMovement()); //move the arms

                        GameObject emitt = Instantiate(shootEmitter1); //spawn the emitter
                        emitt.transform.position = emitterPivot.position; //set the emitter position
                        Destroy(emitt, 0.2f); //the duration of the emitter
                        // Parenting after Destroy still works; the emitter follows the ship until
                        // its timer ends.
                        emitt.transform.SetParent(this.transform); //so it moves with the player

                        GameObject bull = Instantiate(bulletTypes[0]); //spawn the bullet
                        bull.transform.position = bulletPivot.position; //set its position
                        currentBulletCooldowns[0] = maxBulletCooldowns[0]; //set its current cooldown
                    }       
                    break;
                case 1: //SMG 
                    if (currentBulletCooldowns[1] == 0)
                    {
                        AudioSource.PlayClipAtPoint(shootSFX[1], bulletPivot.position);
                        StartCoroutine(ArmMovement());

                        GameObject emitt = Instantiate(shootEmitter2);
                        emitt.transform.position = emitterPivot.position;
                        Destroy(emitt, 0.25f);
                        emitt.transform.SetParent(this.transform);

                        GameObject bull = Instantiate(bulletTypes[1]);
                        bull.transform.position = bulletPivot.position;

                        currentBulletCooldowns[1] = maxBulletCooldowns[1];
                    }
                    break;
                case 2: //LMG
                    if (currentBulletCooldowns[2] == 0)
                    {
                        AudioSource.PlayClipAtPoint(shootSFX[2], bulletPivot.position);
                        StartCoroutine(ArmMovement());

                        GameObject emitt = Instantiate(shootEmitter3);
                        emitt.transform.position = emitterPivot.position;
                        Destroy(emitt, 0.25f);
                        emitt.transform.SetParent(this.transform);

                        GameObject bull = Instantiate(bulletTypes[2]);
                        bull.transform.position = bulletPivot.position;

                        currentBulletCooldowns[2] = maxBulletCooldowns[2];
                    }
                    break;
            }
        }

        if (Input.GetButton(inputNames[3])) //to reload the guns (unused, originally planned so ammo never goes too high)
        {
            switch (shootType)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
            }
        }

        // Cycles through the three guns, 0 to 2; the UI resets to 0 when it wraps round.
        if(Input.GetButtonDown(inputNames[4])) //switches the bullet type button
        {
            shootType += 1; //adds 1 to current bullet type
            if(shootType > 2) //if the bullet type is above the last bullet type
            {
                weaponDisplay.anchoredPosition = new Vector2(0, 0); //reset the UI
                shootType = 0; //and set the shoot type back to zero
            }
            if (weaponSlide != null)
                StopCoroutine(weaponSlide);
            weaponSlide = StartCoroutine(MoveWeaponUI());
        }
    }
    
    /// <summary>
    /// Slides from diff*shootType to diff*(shootType+1); with diff 50 and gun 1 that is 50 to 100.
    /// </summary>
    public IEnumerator MoveWeaponUI() //smoothly move the UI instead of instantly teleporting it (could do with pooling)
    {
        float startVal = diff * shootType;
        float finalVal = diff + diff * shootType;
        for(float i = 0; i < 1; i+=0.1f)
        {
            float value = Mathf.Lerp(startVal, finalVal, i);
            weaponDisplay.anchoredPosition = new Vector2(0, value);
            yield return new WaitForEndOfFrame();
        }
        weaponDisplay.anchoredPosition = new Vector2(0, finalVal);
    }

    /// <summary>
    /// Each cooldown counts down by the frame time and stops at zero.
    /// </summary>
    public void ShootCooldowns() //shead all the shooting cooldowns to 0
    {
        if (currentBulletCooldowns[0] >= 0)
        {
            currentBulletCooldowns[0] -= Time.deltaTime;
            if (currentBulletCooldowns[0] <= 0)
            {
                currentBulletCooldowns[0] = 0;
            }
        }

        if (currentBulletCooldowns[1] >= 0)
        {
            currentBulletCooldowns[1] -= Time.deltaTime;
            if (currentBulletCooldowns[1] <= 0)
            {
                currentBulletCooldowns[1] = 0;
            }
        }

        if (currentBulletCooldowns[2] >= 0)
        {
            currentBulletCooldowns[2] -= Time.deltaTime;
            if (currentBulletCooldowns[2] <= 0)
            {
                currentBulletCooldowns[2] = 0;
            }
        }
    }

    public void MoveArms() //unused, was used for player arms
    {

    }

    /// <summary>
    /// Pulls the arms back 0.05 for 0.1 seconds as recoil.
    /// </summary>
    public IEnumerator ArmMovement() //arm movement
    {
        arms.transform.Translate(Vector3.forward * -0.05f);
        yield return new WaitForSeconds(0.1f);
        arms.transform.Translate(Vector3.forward * 0.05f);
    }
}
