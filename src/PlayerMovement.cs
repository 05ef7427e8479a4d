using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour //manages player movement

{
    public int playerID; //set by itself, get from playerrinfo
    [Header("The names of the inputs that control the player as set in the input manager")]
    [Tooltip("0 is horizontal, 1 is vertical, 2 is fire, 3 is reload, 4 is switch")]
    public string[] inputNames; //an array of input names from the input manager edit screen example "P1Horizontal"

    [Header("The Maximum Velocity the player can reach")]
    public int maxVelocity;
    private Vector3 movementVector; //the vector for the movement of the player
    
    private Rigidbody rb; //player rigid bodies
    public GameObject thrusters; //the thrusters of the player
    public GameObject thrusterEffect; //the fire behind the thrusters
    public float thrusterMultiplier; //the thruster affect
    private bool resettingThrusters; //a coroutine for thrusters called
    private Coroutine thrusterReset; //the running thruster reset, so moving again can stop it

    void Start()
    {
        rb = GetComponent<Rigidbody>();  //getcomp rb

        //which input to use, depending on playerid
        if (playerID == 0)
        {
            inputNames = InputManager.INPUTMANAGER.player1Inputs;
        } else
        {
            inputNames = InputManager.INPUTMANAGER.player2Inputs;
        }
    }



    /// <summary>
    /// The five input names are read in order: horizontal, vertical, fire, reload and switch.
    /// </summary>
    void Update()
    {
        //get the move direction
        movementVector = new Vector3(Input.GetAxis(inputNames[0]), Input.GetAxis(inputNames[1]), 0);

        //makes the thrusters go up and down depending on movemnet
        if (Input.GetAxisRaw(inputNames[1]) != 0f) //if the player is moving
        {
            if (thrusterReset != null)
                StopCoroutine(thrusterReset); //dont reset the thrusters
            resettingThrusters = false; //tell the game its not resetting

            
            // The thrusters tilt up to 15 degrees per frame against the vertical input and are
            // held within ±45.
            thrusters.transform.Rotate(Vector3.right * Input.GetAxis(inputNames[1])*-15); //rotate the thrusters
            float thrusterAngleX = thrusters.transform.localEulerAngles.x; //gets its current angle
            // Euler angles come back in the range 0 to 360, so 350 is turned into -10 before the
            // ±45 check.
            thrusterAngleX = thrusterAngleX > 180 ? thrusterAngleX - 360 : thrusterAngleX; //if the value is above 180 turn it to negative, because unity

            if(thrusterAngleX >= 45) //clamps values to positive or negative so it doesnt keep rotating
            {
                thrusters.transform.localEulerAngles = new Vector3(45, 0, 0);
            } else if (thrusterAngleX <= -45)
            {
                thrusters.transform.localEulerAngles = new Vector3(-45, 0, 0);
            }


        } else //if the player is not moving, and the thruster is not resetting
        {
            // The flag lets only one reset run until it ends.
            if (resettingThrusters == false)
            {
                resettingThrusters = true; //the thrusters are resetting
                
                float thrusterAngleX = thrusters.transform.localEulerAngles.x; //gets the angle
                thrusterAngleX = thrusterAngleX > 180 ? thrusterAngleX - 360 : thrusterAngleX;


                thrusterReset = StartCoroutine(ResetThrusters(thrusterAngleX)); //and reset the thrusters to its normal position slowly

            }
        }
    
         //thruster effect depending on forward it goes
        if (Input.GetAxisRaw(inputNames[0]) == 0)
        {
            thrusterMultiplier = 0.3f;
        }else if(Input.GetAxisRaw(inputNames[0]) > 0)
        {
            thrusterMultiplier = 0.4f;
        } else if (Input.GetAxisRaw(inputNames[0]) < 0)
        {
            thrusterMultiplier = 0.2f;
        }

        thrusterEffect.transform.GetChild(0).transform.localScale = new Vector3(thrusterMultiplier, thrusterMultiplier, thrusterMultiplier);
        thrusterEffect.transform.GetChild(1).transform.localScale = new Vector3(thrusterMultiplier, thrusterMultiplier, thrusterMultiplier);
    
    }

    /// <summary>
    /// The velocity is set straight from input, so diagonal input gives the diagonal length of the
    /// vector times maxVelocity.
    /// </summary>
    private void FixedUpdate()
    {
        rb.velocity = movementVector * maxVelocity;
    }

    /// <summary>
    /// Brings the tilt back to level over about ten frames while keeping its sign.
    /// </summary>
    private IEnumerator ResetThrusters(float startAngle) //the coroutine for resetting the thrusters
    {
        for (float i = 0; i < 1; i += 0.1f)
        {
            float smoothVal = Mathf.Lerp(Mathf.Abs(startAngle), 0, i);
            if (startAngle < 0)
            {
                thrusters.transform.localEulerAngles = new Vector3(smoothVal * -1, 0, 0);
            } else
            {
                thrusters.transform.localEulerAngles = new Vector3(smoothVal, 0, 0);
            }
            yield return new WaitForEndOfFrame();
        }
        resettingThrusters = false;
    }
}
