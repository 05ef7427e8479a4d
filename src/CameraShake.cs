using UnityEngine;

//sits on the camera, shakes it when a player gets hit (called from PlayerHealth)
public class CameraShake : MonoBehaviour
{
    public static CameraShake CAMERASHAKE; //the camera that shakes

    private Vector3 restPosition; //where the camera sits when it is not shaking
    private float shakeTimer; //how long the shake still lasts
    private float shakeAmount; //how far the camera moves at most

    void Awake()
    {
        CAMERASHAKE = this;
        restPosition = transform.position; //taken once, so a hit during a shake still comes back to rest
    }

    /// <summary>
    /// Shakes the camera by up to amount for duration seconds; a new hit starts the shake again.
    /// </summary>
    public static void Shake(float duration, float amount)
    {
        CAMERASHAKE.shakeTimer = duration;
        CAMERASHAKE.shakeAmount = amount;
    }

    void Update()
    {
        if (shakeTimer > 0)
        {
            shakeTimer -= Time.deltaTime;
            transform.position = restPosition + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
        } else
        {
            transform.position = restPosition; //back to rest once the shake is over
        }
    }
}
