using UnityEngine;

//carries the amount of players chosen before the game into the game scene, InputManager reads it
public class PlayerAmount : MonoBehaviour
{
    public int playerAmount; //1 or 2 players, set in the inspector

    public static PlayerAmount PLAYERAMT;

    /// <summary>
    /// The first instance becomes PLAYERAMT and survives scene loads, so the choice still holds when
    /// the game scene is loaded again; later instances remove themselves.
    /// </summary>
    void Awake()
    {
        if (PLAYERAMT == null)
        {
            PLAYERAMT = this;
            DontDestroyOnLoad(gameObject); //keep it when a scene loads
        } else
        {
            Destroy(gameObject);
        }
    }
}
